/*
 * Goalkeeper-side convocation card states, covering response, rating, match time and finished
 * outcomes.
 */
namespace TordeVo.Models;


public enum GoalkeeperConvocationCardStatus
{
	WaitingResponse,
	WaitingResponseSpecific,
	Accepted,
	Rejected,
	Canceled,
	WaitingRate,
	RatedAttended,
	RatedNotAttended,
	MatchTime,
	OtherGoalkeeperAccepted,
	Default,
	Finished
}
