/*
 * Maps rows of the PUBLISHEDMANUFACTURERS table in the MASTER_AIRCRAFT context to objects, each
 * property reading and writing its field through the CoolStorage base by property name.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels.MasterAircraftDatabase
{
	[MapTo("PUBLISHEDMANUFACTURERS","MASTER_AIRCRAFT")]
	public class PublishedManufacturer : CSObject<PublishedManufacturer, int>
	{
		[MapTo("ID")]
		[NullValue(0)]
		public int ID { get { return (int)GetField("ID"); } set { SetField("ID", value); } }

		[MapTo("MANUFACTURER")]
		[NullValue("")]
		public string Name { get { return (string)GetField("Name"); } set { SetField("Name", value); } }

		[MapTo("ISCOMMON")]
		[NullValue(false)]
		public bool IsCommon { get { return (bool)GetField("IsCommon"); } set { SetField("IsCommon", value); } }

		/// <summary>
		/// NullValue marks the value that stands for database NULL, so an empty normalized name and
		/// a missing one look alike here.
		/// </summary>
		[MapTo("MANUFACTURER_NORMALIZED")]
		[NullValue("")]
		public string ManufacturerNormalized { get { return (string)GetField("ManufacturerNormalized"); } set { SetField("ManufacturerNormalized", value); } }
	}
}
