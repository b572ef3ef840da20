/*
 * Maps a MEDICALSCANS row that holds a named scan image attached to one MedicalData record.
 * EnsureListedIn collects the row and its MedicalData by global id. AppendAsChildToXmlElement
 * writes a DATAITEM, but it places only the blob id in the XML and queues the image bytes in
 * pBlobList. GetBinaryDataFileName writes the stored image to a file in the user files folder and
 * returns that file's path.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Vici.CoolStorage;
using System.IO;
using TinyIoC;

namespace Dallatix.Core.DataModels
{
	[MapTo( "MEDICALSCANS" )]
	public class MedicalScan : CSObject<MedicalScan,int>, IActionLoggable
	{
		/// <summary>
		/// Adding this scan before visiting XID stops repeated visits when several objects share
		/// the same MedicalData.
		/// </summary>
		public void EnsureListedIn(Dictionary<string,IActionLoggable> pObjectListDictionary)
		{
			if(!pObjectListDictionary.ContainsKey(GLOBALID))
			{
				pObjectListDictionary[GLOBALID] = this;

				if(XID != null)
					XID.EnsureListedIn(pObjectListDictionary);
			}
		}

		public void AppendAsChildToXmlElement(XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string, string, string)> pBlobList)
		{
			XmlElement dataItemNode = pDocument.CreateElement("DATAITEM");

			dataItemNode.SetAttribute("WHAT", "MEDICALSCANS" );

			XmlElement innerNode;

			if(pWithLocalIDs)
			{
				innerNode = pDocument.CreateElement("ID");
				innerNode.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString( this.ID ) ) );
				dataItemNode.AppendChild( innerNode );
			}

						innerNode = pDocument.CreateElement("GLOBALID_OF_ID");
			innerNode.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString( this.GLOBALID ) ) );
			dataItemNode.AppendChild( innerNode );

			
		
			innerNode = pDocument.CreateElement("XID");
			innerNode.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString( this.XID, pWithLocalIDs ) ) );
			dataItemNode.AppendChild( innerNode );

			innerNode = pDocument.CreateElement("SCANNAME" );
			innerNode.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString( this.ScanName ) ) );
			dataItemNode.AppendChild( innerNode );

			innerNode = pDocument.CreateElement("FILENAME" );
			innerNode.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString( this.FileName ) ) );
			dataItemNode.AppendChild( innerNode );

			// Only the blob id goes into the XML; the SCANIMAGE bytes are referenced through
			// pBlobList below.
			innerNode = pDocument.CreateElement("BLOBID_OF_SCANIMAGE" );
			innerNode.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString( this.BlobIdOfScanImage ) ) );
			dataItemNode.AppendChild( innerNode );

			pObjectListElement.AppendChild( dataItemNode );

			// Appends one (table, column, global id) triple for this row's SCANIMAGE on every
			// call, even when ScanImage is null. Calling twice for the same scan therefore adds a
			// duplicate entry.
			pBlobList.Add( new ValueTuple<string, string, string>( "MEDICALSCANS", "SCANIMAGE", GLOBALID ) );
		}




		[MapTo("ID"),Identity]
		public int ID
		{
			get{ return (int)GetField( "ID" ); }
		}

		[MapTo("GLOBALID_OF_ID"), NullValue( "" )]
		public string GLOBALID
		{
			get{ return (string)GetField( "GLOBALID" ); }
			set{ SetField( "GLOBALID", value ); }
		}

		[ManyToOne( LocalKey = "XID", ForeignKey = "XID" )]
		public MedicalData XID
		{
			get{ return (MedicalData)GetField( "XID" ); }
			set{ SetField( "XID", value ); }
		}
		
		[MapTo("SCANNAME"), NullValue( "" )]
		public string ScanName
		{
			get{ return (string)GetField( "ScanName" ); }
			set{ SetField( "ScanName", value ); }
		}

		[MapTo("FILENAME"),NullValue("")]
		public string FileName
		{
			get{ return (string)GetField( "FileName" ); }
			set{ SetField( "FileName", value ); }
		}

		/// <summary>
		/// PopulateDefaultValues sets this to null, and GetBinaryDataFileName treats null as
		/// nothing to write.
		/// </summary>
		[MapTo("SCANIMAGE")]
		public byte[] ScanImage
		{
			get{ return (byte[])GetField( "ScanImage" ); }
			set{ SetField( "ScanImage", value ); }
		}

		[MapTo("BLOBID_OF_SCANIMAGE"), NullValue( "" )]
		public string BlobIdOfScanImage
		{
			get{ return (string)GetField( "BlobIdOfScanImage" ); }
			set{ SetField( "BlobIdOfScanImage", value ); }
		}


		/// <summary>
		/// Sets empty strings and a null image and returns this for chaining; ID and GLOBALID keep
		/// their values.
		/// </summary>
		public MedicalScan PopulateDefaultValues()
		{
			this.XID = null;
			this.ScanName="";
			this.FileName = "";
			this.ScanImage = null;
			this.BlobIdOfScanImage = "";
			return this;
		}



		/// <summary>
		/// Writes ScanImage to a file on every call, overwriting any existing file of the same
		/// name. Returns the full path, or an empty string when there is no name, no image, or the
		/// write fails.
		/// </summary>
		public string GetBinaryDataFileName()
		{
			string lImagePath = string.Empty;

			// Trimming, then Path.GetFileName, drops surrounding spaces and any directory part.
			// For example, " scans/chest.png " becomes "chest.png", so only a bare name reaches
			// GetFullPathInUserFilesFolder.
			string lFileNameOnly = (this.FileName ?? string.Empty).Trim();

			try
			{
				if(lFileNameOnly != string.Empty)
					lFileNameOnly = Path.GetFileName( lFileNameOnly );
			}
			catch(Exception)
			{
				// A name that Path.GetFileName rejects is treated like a missing one, so nothing
				// is written.
				lFileNameOnly = string.Empty;
			}

			if(lFileNameOnly != string.Empty && this.ScanImage != null)
			{
				var lAppData = TinyIoCContainer.Current.Resolve<ApplicationData>();
				lImagePath = lAppData.GetFullPathInUserFilesFolder( lFileNameOnly );

				try
				{
					File.WriteAllBytes( lImagePath, this.ScanImage );
					// Runs only after a successful write; an exception from either call resets the
					// result to an empty string.
					lAppData.SpecialTreatmentForFileCreatedInDataFolder( lImagePath );
				}
				catch(Exception)
				{
					lImagePath = string.Empty;
				}
			}

			return lImagePath;

		}
		
	}
}
