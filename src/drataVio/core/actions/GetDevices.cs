/*
 * Fetches the devices registered to the user. Each device has a name, a model, a Unity
 * RuntimePlatform and the token that DeleteDevice sends.
 */
using System.Collections.Generic;
using UnityEngine;
using drataVio.models;

namespace drataVio.core.actions {

	public sealed class GetDevices : AbstractUpdate <GetDevices.Result> {

		public GetDevices () : base("getDevices") {
		}

		public sealed class UserDevice {
			public string name;
			public string model;
			/// <summary>
			/// Holds a Unity RuntimePlatform value, the enum whose integer value InitApp sends as
			/// "platform".
			/// </summary>
			public RuntimePlatform platformID;
			public string token;
		}

		public sealed class Result : DefaultResult {
			public List<UserDevice> devices;
		}
	}
}
