/*
 * Sends a user id, decoration id and ware type, reading the reply as GetUser.Result.
 */
using drataVio.models;

namespace drataVio.core.actions
{
	public class BuyAndStartDecorationWare:AbstractUpdate<GetUser.Result> {
			public BuyAndStartDecorationWare(int userID, int decorationID, string wareType):base("buyAndStartDecorationWare") {
				this.AddField("userID", userID);
				this.AddField("decorationID", decorationID);
				this.AddField("wareType", wareType);
			}
	}

}
