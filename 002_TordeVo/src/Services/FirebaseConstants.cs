/*
 * Holds the string names used for Firebase analytics: predefined events and parameters, plus the
 * app's own event names, action values and parameter keys. The nested classes only group
 * constants. IFirebaseAnalytics uses AppActions.prisavia_app_acao_comando in LogCommand and the
 * seconds-to-start key in LogConvocationAction.
 */
namespace TordeVo.Services;


public class FirebaseConstants
{
    /// <summary>
    /// Events that Firebase predefines, kept in their exact lowercase spelling because event names
    /// are case-sensitive.
    /// </summary>
    public class FirebaseEvents
    {
		public const string event_screen_view = "screen_view";
		public const string event_app_open = "app_open";

		// https://support.google.com/firebase/answer/9234069?sjid=4102942243415046900-SA
		public const string event_sign_up = "sign_up";
		public const string event_login = "login";
	}

	public class FirebaseParameters
	{
		/// <summary>
		/// Método de autenticação (ex.: o e-mail de uma conta do Google, fb, etc.). Pode ser um dos parêmetros pré-definidos no link acima na propriedade "parameters/method/enum_values"
		/// </summary>
		public const string param_method = "method";

		public const string param_value = "value";

		// https://developers.google.com/ga4/reference/events?hl=pt-BR#purchase
		public const string param_currency = "currency";

	}

    /// <summary>
    /// Custom event names, all prefixed prisavia_app_ and all within Firebase's 40-character limit.
    /// The longest, prisavia_app_quiz_resposta_errada, has 33 characters.
    /// </summary>
    public class AppEvents
    {
        public const string event_prisavia_app_deeplink_open = "prisavia_app_deeplink_open";
        public const string event_prisavia_app_convocacao_efetuada = "prisavia_app_convocacao_efetuada";
        public const string event_prisavia_app_acao = "prisavia_app_acao";
        /// <summary>
        /// The constant name is in English but the reported value is prisavia_app_exclui_conta, so
        /// reports must be searched by that string.
        /// </summary>
        public const string event_prisavia_app_account_delete = "prisavia_app_exclui_conta";
        public const string event_prisavia_app_solicita_review = "prisavia_app_solicita_review";
        public const string event_prisavia_app_quiz_resposta_errada = "prisavia_app_quiz_resposta_errada";
	}

    /// <summary>
    /// Constant names carry the prisavia_app_acao_ prefix but the string values do not. Reports are
    /// keyed by the string value.
    /// </summary>
    public class AppActions
    {
		// Acao genérica para logar
		public const string prisavia_app_acao_comando = "comando";

		// Feita pelo goleiro
		public const string prisavia_app_acao_goleiro_confirmou_primeira_convocacao = "goleiro_confirmou_primeira_convocacao";
        public const string prisavia_app_acao_goleiro_aceitou_convocacao = "goleiro_aceitou_convocacao";
        public const string prisavia_app_acao_goleiro_recusou_convocacao = "goleiro_recusou_convocacao";
        public const string prisavia_app_acao_goleiro_cancelou_convocacao = "goleiro_cancelou_convocacao";
        public const string prisavia_app_acao_contratante_cancelou_convocacao = "contratante_cancelou_convocacao";
        public const string prisavia_app_acao_goleiro_iniciou_quiz = "goleiro_iniciou_quiz";
        public const string prisavia_app_acao_goleiro_finalizou_quiz = "goleiro_finalizou_quiz";

        // Feita pelo Contratante
        public const string prisavia_app_acao_contratante_avaliou = "contratante_avaliou";
	}

    /// <summary>
    /// Keys of the app's own parameters. Unlike AppEvents, the values drop the prisavia_app_ or
    /// prisavia_ prefix that the constant names carry.
    /// </summary>
    public class AppParameters
    {
        public const string param_prisavia_app_usuario_tipo = "usuario_tipo";
        public const string param_prisavia_app_usuario_genero = "usuario_genero";
        public const string param_prisavia_usuario_endereco_cidade = "usuario_endereco_cidade";
        public const string param_prisavia_usuario_endereco_estado = "usuario_endereco_estado";

        // Comumns used by two or more events
        public const string param_prisavia_app_acao_nome = "acao_nome";
		public const string param_prisavia_app_acao_parametro = "acao_parametro";

		// GoleiroQuizFinished
		public const string param_prisavia_app_quiz_tentativas = "quiz_tentativas";
		public const string param_prisavia_app_quiz_aprovado = "quiz_aprovado";
		/// <summary>
		/// The value is quiz_respostas_erradas, without the _quantidade that the constant name
		/// adds.
		/// </summary>
		public const string param_prisavia_app_quiz_respostas_erradas_quantidade = "quiz_respostas_erradas";

		/// <summary>
		/// The rating keys differ from their names: nota becomes goleiro_nota, and the other three
		/// values start with avaliacao_goleiro_.
		/// </summary>
		public const string param_prisavia_app_goleiro_avaliacao_nota = "goleiro_nota";
		public const string param_prisavia_app_goleiro_avaliacao_pontualidade = "avaliacao_goleiro_pontual";
		public const string param_prisavia_app_goleiro_avaliacao_camisa = "avaliacao_goleiro_usando_camisa";
		public const string param_prisavia_app_goleiro_avaliacao_presenca = "avaliacao_goleiro_presenca";

		/// <summary>
		/// Filled by LogConvocationAction with the rounded seconds from now until the convocation
		/// start. A start 90.4 seconds ahead gives 90, and a start already past gives a negative
		/// number.
		/// </summary>
		public const string param_prisavia_app_convocacao_segundos_para_inicio = "convocacao_segundos_para_inicio";

		/// <summary>
		/// These describe a placed convocation. The constant names say convocacao_efetuada, but the
		/// values start only with convocacao_. Some constant names use English where the value is
		/// Portuguese, such as price for valor_pago.
		/// </summary>
		public const string param_prisavia_app_convocacao_efetuada_status = "convocacao_status";
		public const string param_prisavia_app_convocacao_efetuada_price = "convocacao_valor_pago";
		public const string param_prisavia_app_convocacao_efetuada_payment_method = "convocacao_metodo_pagamento";
		public const string param_prisavia_app_convocacao_efetuada_has_voucher = "convocacao_usou_voucher";
		public const string param_prisavia_app_convocacao_efetuada_goleiros_total = "convocacao_goleiro_total";
		public const string param_prisavia_app_convocacao_efetuada_goleiros_especificos = "convocacao_goleiro_especifico";
		public const string param_prisavia_app_convocacao_efetuada_goleiros_aleatorios = "convocacao_goleiro_aleatorio";
		public const string param_prisavia_app_convocacao_efetuada_genero = "convocacao_genero";
	}
}
