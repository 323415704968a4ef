namespace TordeVo.DataSources;

/// <summary>
/// Data source padronizado para navegação entre "páginas" ou fluxos de tela.
/// Permite encapsular dados de entrada (TDataSource) no construtor,
/// expor os dados atuais (Data) e fornecer um metodo padronizado (GetData)
/// para obtenção dos resultados finais.
/// </summary>
/// <typeparam name="T">Tipo do objeto retornado pelo data source</typeparam>
public interface IAppDataSource<T>
{
	/// <summary>
	/// Propriedade que representa os dados atuais do data source.
	/// Pode armazenar o estado intermediário ou o resultado final.
	/// Pode ser utilizado para inicializar o data source no construtor
	/// ou ser atualizado ao longo da navegação, dependendo da implementação.
	/// </summary>
	T Data { get; set; }

	/// <summary>
	/// Método que executa o fluxo de navegação ou processamento associado ao data source
	/// e retorna o resultado final (<see cref="Data"/>), ou null caso o usuário cancele a ação.
	/// Útil para encadear múltiplos data sources, onde cada um recebe o resultado do anterior.
	/// </summary>
	/// <returns>Objeto do tipo <typeparamref name="T"/> com os dados finalizados ou null se cancelado</returns>
	Task<T?> GetData();
}
