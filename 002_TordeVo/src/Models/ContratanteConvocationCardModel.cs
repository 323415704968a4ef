namespace TordeVo.Models;


/// <summary>
/// Status do card da convocação
/// </summary>
public enum ContratanteConvocationCardStatus
{
	/// <summary>
	/// Members take values from 0 in order, so inserting one renumbers all that follow.
	/// </summary>
	WaitingPaymentAuthorization,
	PreAuthorizationError,
	WaitingGoalkeepers,
	WaitingMatch,
	MatchTime,
	WaitingPayment,
	WaitingGoalkeepersRate,
	Canceled,
	NoGoalkeepersFound,
	Finished,
	WaitingPixPayment,
	PixPaymentCanceled,
}

/// <summary>
/// Status da resposta de um goleiro para a convocação enviada.
/// </summary>
public enum ContratanteConvocationCardGoalkeeperStatus
{
	/// <summary>
	/// WaitingGoalkeeperResponse is 0, so an unset response status reads as waiting.
	/// </summary>
	WaitingGoalkeeperResponse,
	GoalkeeperRejected,
	GoalkeeperAccepted,
	GoalkeeperUnavailable,
	GoalkeeperCanceled,
	WaitingRate,
	GoalkeeperRated,
	ConvocationNotApprovedYet
}
