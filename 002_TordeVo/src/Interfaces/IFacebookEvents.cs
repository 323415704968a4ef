namespace TordeVo.Interfaces;

/// <summary>
/// Event kinds for TrackEvent; AddToCart, InitiateCheckout, AddedPaymentInfo and Purchased also
/// have dedicated Track methods below.
/// </summary>
public enum FacebookEventsType
{
	PRISAVIA_Login,
	AddToCart,
	InitiateCheckout,
	AddedPaymentInfo,
	Purchased,
	Register
}

/// <summary>
/// Interface para facilitar a camada de dominio a acessar o gerenciador que envia os eventos para o metaa
/// </summary>
public interface IFacebookEvents
{
	/// <summary>
	/// Informar id e email logo após o login do goleiro
	/// </summary>
	void SetUserData(string userId, string email);

	/// <summary>
	/// Mandar Evento ao Facebook que aconteceu
	/// </summary>
	void TrackEvent(FacebookEventsType eventName, params (string Key, object Value)[] parameters);

	/// <summary>
	/// Same as the overload above plus valueToSum, a number attached to the event; parameters may
	/// be empty since they are params.
	/// </summary>
	void TrackEvent(FacebookEventsType eventName, double valueToSum, params (string Key, object Value)[] parameters);

	/// <summary>
	/// Marca os eventos do Goleiro da plataforma, adicionar itens no carrinho e personalizar.
	/// </summary>
	void TrackAddToCart(string contentData, string contentId, string contentType, string currencyIsoCode, double price);

	/// <summary>
	/// Marca os eventos que o goleiro iniciou o checkout, deixa os dados como registrado.
	/// </summary>
	void TrackInitiateCheckout(string contentData, string contentId, string contentType, int numItems, bool paymentInfoAvailable, string currencyIsoCode, double totalPrice);
	/// <summary>
	/// Marcao o evento que goleiro adicionou as informacoes de pagamento
	/// </summary>
	void TrackAddedPaymentInfo(bool success);

	/// <summary>
	/// Marcar quando o Goleiro que pagou e ele foi auto avaliado na convocacao
	/// </summary>
	void TrackPurchase(double purchaseAmount, string currencyIsoCode, int convocationId, params (string Key, object Value)[] parameters);
}
