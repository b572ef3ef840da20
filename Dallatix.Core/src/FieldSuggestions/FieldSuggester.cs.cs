/*
 * Holds two integer lists that Newtonsoft.Json writes and reads as hopCapacities and
 * handlingRoles; with opt-in serialization any unmarked member is skipped, and both lists start
 * empty rather than null.
 */
using System.Collections.Generic;
using Dallatix.Core.Logbook;
using Dallatix.Core.LogFilter;
using Newtonsoft.Json;
using Dallatix.Core.DataModels;

namespace Dallatix.Core.FieldSuggestions {
	[JsonObject(MemberSerialization.OptIn)]
	public class DetailedConfiguration {
		[JsonProperty("hopCapacities")]
		public List<int> HopCapacities { get; set; } = new List<int>();

		[JsonProperty("handlingRoles")]
		public List<int> HandlingRoles { get; set; } = new List<int>();
	}
}
