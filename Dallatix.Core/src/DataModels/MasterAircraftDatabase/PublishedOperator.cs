/*
 * Same mapping pattern as the manufacturer model, for PUBLISHEDOPERATORS: an integer ID and the
 * OPERATORNAME column exposed as Name.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.MasterAircraftDatabase
{
	[MapTo("PUBLISHEDOPERATORS", "MASTER_AIRCRAFT")]
	public class PublishedOperator : CSObject<PublishedOperator, int>
	{
		[MapTo("ID")]
		[NullValue(0)]
		public int ID { get { return (int)GetField("ID"); } set { SetField("ID", value); } }

		[MapTo("OPERATORNAME")]
		[NullValue("")]
		public string Name { get { return (string)GetField("Name"); } set { SetField("Name", value); } }
	}
}
