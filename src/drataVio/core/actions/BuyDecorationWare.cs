/*
 * Sends a user id, decoration id and ware type for buyDecorationWare, reading the reply as
 * GetUser.Result.
 */
using drataVio.models;

namespace drataVio.core.actions
{
	public class BuyDecorationWare:AbstractUpdate<GetUser.Result> {
			public BuyDecorationWare(int userID, int decorationID, string wareType):base("buyDecorationWare") {
				this.AddField("userID", userID);
				this.AddField("decorationID", decorationID);
				this.AddField("wareType", wareType);
			}
	}

}
