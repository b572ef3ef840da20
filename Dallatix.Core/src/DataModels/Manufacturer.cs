/*
 * Maps manufacturer rows onto a CoolStorage object, writes them out as XML data items, and finds
 * or creates a record for a given name. The nested ManufacturerComparer parses alias groups from a
 * text constant and uses them to decide whether two spellings name the same maker, to guess the
 * maker from a make-and-model string, and to map input to a preferred spelling. Name suggestion
 * lists come from a master text constant merged with stored records, cached until reset. ListEntry
 * runs raw SQL that returns only id and name pairs for manufacturers joined to aircraft types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

using Vici.CoolStorage;

using static Dallatix.Core.Ralrevia.RalreviaHelper;



namespace Dallatix.Core.DataModels
{

	[MapTo( "MANUFACTURERS" )]
	public class Manufacturer : CSObject<Manufacturer,int>, IActionLoggable
	{

		#region IActionLoggable

		/// <summary>
		/// The first object seen for a GLOBALID stays in the dictionary, and later objects with the
		/// same key are ignored.
		/// </summary>
		public void EnsureListedIn( Dictionary<string,IActionLoggable> pObjectListDictionary )
		{
			if ( !pObjectListDictionary.ContainsKey( GLOBALID ) ) pObjectListDictionary[GLOBALID] = this;
		}


		/// <summary>
		/// Builds one DATAITEM element whose child element names repeat the mapped column names, so
		/// the item mirrors a MANUFACTURERS row. The local ID is written only when pWithLocalIDs is
		/// set; the global ID and name are always written.
		/// </summary>
		public void AppendAsChildToXmlElement( XmlDocument pDocument, XmlElement pObjectListElement, bool pWithLocalIDs, List<(string,string,string)> pBlobList )
		{
			XmlElement lDataItemElement = pDocument.CreateElement( "DATAITEM" );
			lDataItemElement.SetAttribute( "WHAT", "MANUFACTURERS" );

			XmlElement lTempElement;
			
			if ( pWithLocalIDs )
			{
				lTempElement = pDocument.CreateElement( "MANUFACTURERID" );
				lTempElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString( ID ) ) );
				lDataItemElement.AppendChild( lTempElement );
			}

			lTempElement = pDocument.CreateElement( "GLOBALID_OF_MANUFACTURERID" );
			lTempElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString( GLOBALID ) ) );
			lDataItemElement.AppendChild( lTempElement );

			lTempElement = pDocument.CreateElement( "MANUFACTURER" );
			lTempElement.AppendChild( DataManager.CreateTextNodeOrCDataSection( pDocument, DataManager.ToXmlString( Name ) ) );
			lDataItemElement.AppendChild( lTempElement );


			// append the new element node object to the parent node
			pObjectListElement.AppendChild( lDataItemElement );
		}



		#endregion


		[MapTo( "MANUFACTURERID" ), Identity]
		public int ID { get { return GetField<int>(); } }

		[MapTo( "GLOBALID_OF_MANUFACTURERID" ), NullValue( "" )]
		public string GLOBALID { get { return GetField<string>(); } set { SetField( value ); } }

		[MapTo( "MANUFACTURER" ), NullValue("")]
		public string Name { get { return GetField<string>(); } set { SetField( value ); } }


		[OneToMany( LocalKey="MANUFACTURERID", ForeignKey="MANUFACTURERID" )]
		public CSList<AircraftType> AircraftTypes { get { return GetField<CSList<AircraftType>>(); } }



		/// <summary>
		/// Returns the same instance so the call can be chained after New().
		/// </summary>
		public Manufacturer PopulateDefaultValues()
		{
			Name = "";
			return this;
		}
		
		
		
		/// <summary>
		/// Returns null for null, empty or whitespace-only input. Otherwise it trims the name,
		/// returns the first record matched by LIKE, and if there is none it creates, saves and
		/// returns a new record with that name, so one call can write to the database.
		/// </summary>
		public static Manufacturer GetForString( string pName )
		{
			Manufacturer lManufacturer = null;

			if ( !string.IsNullOrEmpty( pName ) )
			{
				pName = pName.Trim();

				if ( pName != string.Empty )
				{
					lManufacturer = ReadFirst( "Name LIKE @Name", "@Name", pName );
				
					if ( lManufacturer == null )
					{
						lManufacturer = New();
						lManufacturer.Name = pName;
						lManufacturer.Save();
					}
				}
			}
			
			return lManufacturer;
		}
		
		
		

		/// <summary>
		/// Build it through GetInstance; a plain constructor leaves the alias list empty, so
		/// IsEquivalent then matches only identical spellings and GetPreferedName returns its input
		/// normalized.
		/// </summary>
		public class ManufacturerComparer
		{
			/// <summary>
			/// Each set holds the upper-cased, whitespace-normalized spellings of one alias group.
			/// </summary>
			private List<HashSet<string>>	mAliasList;
			
			private bool					mSupportPreferedManufacturerNames;
			/// <summary>
			/// Filled only when mSupportPreferedManufacturerNames is set, holding at most one name
			/// from each set of equivalent names. GetPreferedName picks its first equivalent entry.
			/// </summary>
			private List<string>			mPreferedManufacturerNames;

			
			
			
			public static ManufacturerComparer GetInstance( bool pSupportPreferedManufacturerNames )
			{
				ManufacturerComparer lComparer = new ManufacturerComparer( pSupportPreferedManufacturerNames );
				lComparer.Initialize();
				return lComparer;
			}
			
			
			public ManufacturerComparer( bool pSupportPreferedManufacturerNames )
			{
				mAliasList = new List<HashSet<string>>();
				
				mSupportPreferedManufacturerNames = pSupportPreferedManufacturerNames;
				mPreferedManufacturerNames = new List<string>();
			}
			
			
			private void Initialize()
			{
				// Lines split on LF after CRLF is turned into LF. A line holding only "~" closes
				// the current group, and runs of "~" or a leading "~" never add an empty group.
				string[] lLines = TextConstants.AIRCRAFT_MANUFACTURER_ALIASES.Replace("\r\n","\n").Split( new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries );
				HashSet<string> lCurrentAliasBucketSet = new HashSet<string>();
				
				HashSet<string> lCompleteRuntimeSet = new HashSet<string>();
				
				foreach ( string lOriginalLine in lLines )
				{
					string lLine = NormalizeWhiteSpace( lOriginalLine );
					
					if ( lLine != string.Empty )
					{
						if ( lLine == "~" )
						{
							if ( lCurrentAliasBucketSet.Count > 0 )
							{
								mAliasList.Add( lCurrentAliasBucketSet );
								lCurrentAliasBucketSet = new HashSet<string>();
							}
						}
						else
						{
							// Keeps the original casing of each group's first line in a separate
							// set, because the group itself stores only upper-case forms.
							if ( lCurrentAliasBucketSet.Count == 0 ) lCompleteRuntimeSet.Add( lLine );	// this is the prefered name; store it
							lCurrentAliasBucketSet.Add( lLine.ToUpperInvariant() );
						}
					}
				}
				
				if ( lCurrentAliasBucketSet.Count > 0 ) mAliasList.Add( lCurrentAliasBucketSet );	// add final set
				
				// add additional prefered manufacturer names from record data
				if ( mSupportPreferedManufacturerNames )
				{
					// Order matters: user record names are merged first, then master names, then
					// the first alias lines. An earlier name blocks any later equivalent, so a
					// spelling already stored in records wins over an alias group's first line.
					// These calls must come after the alias groups are built, since the merge
					// tests equivalence with IsEquivalent.
					UnionPreferedManufacturerNames( new HashSet<string>( Manufacturer.GetUserNamesList() ) );
					UnionPreferedManufacturerNames( new HashSet<string>( Manufacturer.GetMasterNamesList() ) );
					UnionPreferedManufacturerNames( lCompleteRuntimeSet );
				}
			}
			
			
			/// <summary>
			/// Appends each name unless it is equivalent to one already kept. This is a linear scan
			/// per name, and the result depends on the iteration order of the set passed in.
			/// </summary>
			private void UnionPreferedManufacturerNames( HashSet<string> pManufacturerNames )
			{
				foreach( string lManufacturerName in pManufacturerNames )
				{
					bool lIsExistingManufacturerName = false;
					
					foreach( string lExistingPreferedName in mPreferedManufacturerNames )
					{
						if ( IsEquivalent(lManufacturerName, lExistingPreferedName) )
						{
							lIsExistingManufacturerName = true;
							break;
						}
					}
					
					if ( !lIsExistingManufacturerName ) mPreferedManufacturerNames.Add( lManufacturerName );
				}
			}
			
			
			private static Regex mRxNormalizeSpaces = new Regex( @"\s+", RegexOptions.Compiled );
			
			public string NormalizeWhiteSpace( string pInput )
			{
				// Trims, then collapses every run of whitespace into one space, so "  Aero
				// Commander " becomes "Aero Commander"; null becomes an empty string.
				return mRxNormalizeSpaces.Replace( (pInput ?? string.Empty).Trim()," ");	// only replace character strings of length 1 or greater.
			}



			/// <summary>
			/// Both sides are normalized and upper-cased first, so the comparison ignores case and
			/// spacing. Two null or empty inputs count as equal through the literal branch.
			/// Otherwise both must be non-empty and sit in the same alias group; for example, if
			/// one group holds ALPHA and BETA, then "alpha" and " Beta " match.
			/// </summary>
			public bool IsEquivalent( string pFirst, string pSecond )
			{
				bool lIsMatch = false;
				
				pFirst = NormalizeWhiteSpace(pFirst).ToUpperInvariant();
				pSecond = NormalizeWhiteSpace(pSecond).ToUpperInvariant();

				if ( pFirst == pSecond )	// literal match
				{
					lIsMatch = true;
				}
				else if ( ( pFirst != string.Empty ) && ( pSecond != string.Empty ) )
				{
					foreach ( HashSet<string> lAliasBucketSet in mAliasList )
					{
						if ( lAliasBucketSet.Contains(pFirst) && lAliasBucketSet.Contains(pSecond) )
						{
							lIsMatch = true;
							break;
						}
					}
				}
				
				return lIsMatch;
			}
			

			/// <summary>
			/// Returns the live set object from the alias list, not a copy, or null when the input
			/// is blank or in no group.
			/// </summary>
			public HashSet<string> GetMatchingManufacturerBucket( string pInput )
			{
				HashSet<string> lMatchingBucket = null;
				
				pInput = NormalizeWhiteSpace(pInput).ToUpperInvariant();
				
				if ( pInput != string.Empty )
				{
					foreach ( HashSet<string> lAliasBucketSet in mAliasList )
					{
						if ( lAliasBucketSet.Contains( pInput ) )
						{
							lMatchingBucket = lAliasBucketSet;
							break;
						}
					}
				}
				
				return lMatchingBucket;
			}



			/// <summary>
			/// Tries word-aligned prefixes of the input, longest first, and returns the first alias
			/// group that contains one of them, or null.
			/// </summary>
			public HashSet<string> GuessManufacturerBucketForManufacturerAndModel( string pManufacturerAndModel )
			{
				HashSet<string> lMatchingBucket = null;
				
				pManufacturerAndModel = NormalizeWhiteSpace(pManufacturerAndModel);

				// try to find a direct match with the Make and Model string
				if ( pManufacturerAndModel != string.Empty )
				{
					string[] lManufacturerCandidates = mRxWordBoundary.Split( pManufacturerAndModel );
					// Splitting "Piper PA-28" at word boundaries gives "", "Piper", " ", "PA",
					// "-", "28", "". Joining growing prefixes, trimming, de-duplicating and
					// dropping empties leaves "Piper PA-28", "Piper PA-", "Piper PA" and "Piper".
					// Sorting by length puts a longer alias such as a two-word name ahead of its
					// first word.
					lManufacturerCandidates = Enumerable.Range( 0, lManufacturerCandidates.Length ).Select( n => string.Join( string.Empty, lManufacturerCandidates.Take( n + 1 ) ).Trim() ).Distinct().Where( x => x != string.Empty ).OrderByDescending( x => x.Length ).ToArray();					// Generate a list of candidate manufacturer names, sorted in descending order of the length.

					foreach ( string lManufacturerCandidate in lManufacturerCandidates )
					{
						HashSet<string> lBucketCandidate = GetMatchingManufacturerBucket( lManufacturerCandidate );
						if ( lBucketCandidate != null )
						{
							lMatchingBucket = lBucketCandidate;
							break;
						}
					}
				}
				
				return lMatchingBucket;
			}
			
			
			public string GetPreferedName( string pInput )
			{
				// Falls back to the normalized input, not the raw input, when no preferred name is
				// equivalent.
				string lOutput = NormalizeWhiteSpace(pInput);

				foreach ( string lPreferedName in mPreferedManufacturerNames )
				{
					bool lIsEquivalent = IsEquivalent( lPreferedName, lOutput );
					if ( lIsEquivalent )
					{
						lOutput = lPreferedName;
						break;
					}
				}

				return lOutput;
			}
			
			
			// matches word boundaries, including implicit boundaries for strings of non-alphanumeric characters
			private static Regex mRxWordBoundary = new Regex( @"\b", ( RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant ) );
		}
		
		
		/// <summary>
		/// Parsed lazily on first read and cached in a static field until
		/// ResetCommonManufacturerNames clears it. Lines are trimmed and blank ones dropped.
		/// </summary>
		public static string[] CommonManufacturerNames
		{
		    get
		    {
				if ( mCommonManufacturerNames == null )
				{
			        mCommonManufacturerNames = TextConstants.MASTER_MANUFACTURERS_LIST.Replace( "\r\n", "\n" ).Split( new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries ).Select( x => x.Trim() ).Where( x => x != string.Empty ).ToArray();
					
					// The built-in array is used only when the text constant yields no names at
					// all.
					if ( mCommonManufacturerNames.Length == 0 )	// as a last resort. Use a current list of manufacturers.
					{
						mCommonManufacturerNames = new string[] { "Aermacchi", "Aero Commander", "Aero Vodochody", "Aerocar", "Aeronca", "Aerospatiale", "Aerospatiale-Matra", "Airbus", "Airco", "Airspeed", "American Aviation", "Antonov", "Arado", "Armstrong-Whitworth", "Augusta", "Auster", "AviaBellanca", "Aviat", "Aviation Traders", "Avro", "Avro Canada", "Bachem", "BAE Systems", "BAMC", "Bayerische Flugzeugwerke", "Beagle", "Beechcraft", "Bell", "Bell Helicopter", "Bellanca", "Beriev", "Blackburn", "Blèriot", "Blohm und Voss", "Boeing", "Bölkow", "Bombardier Aerospace", "Boulton Paul", "Brantly", "Breguet", "Brewster", "Bristol Aeroplane Company", "British Aerospace", "British Aircraft Corporation", "Britten-Norman", "Bücker", "CASA", "Cessna", "Champion", "Chilton", "Chrislea", "Cirrus", "Comper", "Consolidated", "Convair", "Culver", "Curtiss-Wright", "Dassault Aviation", "de Havilland", "Diamond Aircraft", "Dornier", "Douglas", "Druine", "EADS", "Edgley", "Embraer", "English Electric", "Enstrom", "Entwicklungsring-Süd (EWR)", "Ercoupe", "Eurocopter", "Fairchild", "FairchildDornier", "Fairey", "Farman", "Fiat", "Fieseler", "Focke Achgelis", "Focke-Wulf", "Fokker", "Folland", "Ford", "Fuji", "General Aircraft Factory", "General Dynamics", "Gloster", "Grahame-White", "Grob", "Grumman", "Gulfstream Aerospace", "Hamburger Flugzeugbau (HFB)", "Handley-Page", "Harbin", "Hawker", "Hawker Pacific Aerospace", "Hawker Siddeley Company", "Heinkel", "Helio", "Henschel", "Hiller", "Hindustan Aeronautics", "Hughes", "Hunting", "IAR", "Ikarus", "Ilyushin", "Israeli Aircraft Industries", "Junkers", "Kamen", "Kamov", "Kawasaki", "Lake", "Lancair", "Lancashire", "Laverda", "Liberty Aerospace", "Lockheed Martin", "Loening Aeronautical", "Luscombe", "Luton", "Martin", "Martin-Baker", "Martinsyde", "Maule", "McDonnell-Douglas", "Messerschmitt", "Messerschmitt-Bölkow", "Messerschmitt-Bölkow-Blohm (MBB)", "MiG", "Mil", "Miles", "Mooney", "Myasischev", "NAMC", "North American", "Northrop", "Northrop-Grumman", "Panavia", "Parnall", "Partenavia", "Percival", "Piaggio Aero", "Pilatus", "Piper", "Pitts", "PZL", "Raytheon", "Rearwin", "Reims", "Republic", "Robin", "Robinson", "Rockwell", "Rotorway", "Rutan", "Saab", "Saunders-Roe", "Scaled Composites", "Schweizer", "Scottish Aviation", "SEPECAT", "Shorts", "Simulator", "SIAI-Marchetti", "Siebel", "Sikorsky", "Slingsby", "Socata", "Soko", "Sopwith", "SPAD", "Spartan", "Sukhoi", "Supermarine", "Swearingen", "Taylorcraft", "Technovia", "Thomas-Martin", "Trago Mills", "Travelair", "Tupolev", "Udet-Flugzeugbau", "Utva", "Vickers", "Vickers-Armstrong", "Vought", "Waco", "Weser Flugbau GmbH", "Westland", "Wright Aeronautical", "Yakovlev" };
					}
				}
				
			    return mCommonManufacturerNames;
		    }
		}
		private static string[] mCommonManufacturerNames;
		
		
		
		
		/// <summary>
		/// Each stored name is inserted at the front. The search starts at index 1 so that it skips
		/// the copy just inserted, and it removes one earlier exact, case-sensitive duplicate. For
		/// example, ["Boeing","Cessna"] plus record "Cessna" becomes ["Cessna","Boeing","Cessna"]
		/// and then ["Cessna","Boeing"]. Because of the front insertion, record names end up in the
		/// reverse of the query order.
		/// </summary>
		public static string[] GetManufacturerNameSuggestions()
		{
			List<string> lNameList = new List<string>( CommonManufacturerNames );
			
			foreach( Manufacturer lText in OrderedList( "Name-" ) )
			{
				string lManufacturerName = lText.Name;
				lNameList.Insert( 0, lManufacturerName );
				
				int lExistingManufacturerNameIndex = lNameList.FindIndex( 1, item => item == lManufacturerName );
				if ( lExistingManufacturerNameIndex > 0 ) lNameList.RemoveAt( lExistingManufacturerNameIndex );
			}
			
			return lNameList.ToArray();
		}
		
		
		/// <summary>
		/// Unlike CommonManufacturerNames, this neither drops lines that trim to empty nor falls
		/// back to the built-in array, so whitespace-only lines become empty strings.
		/// </summary>
		public static List<string> GetMasterNamesList()
		{
			return TextConstants.MASTER_MANUFACTURERS_LIST.Replace( "\r\n", "\n" ).Split( new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries ).Select( x => x.Trim() ).ToList();
		}
		
		
		public static List<string> GetUserNamesList()
		{
			// Reads every manufacturer record to collect the names, duplicates included.
			return Manufacturer.List().Select( x => x.Name ).ToList();
		}
		
		
		/// <summary>
		/// The next read of CommonManufacturerNames parses the text constant again.
		/// </summary>
		public static void ResetCommonManufacturerNames()
		{
			mCommonManufacturerNames = null;
		}


		


		/// <summary>
		/// A lightweight row whose public field names are the same as the two columns each query
		/// selects.
		/// </summary>
		public class ListEntry
		{
			/// <summary>
			/// The inner join returns only manufacturers that have at least one aircraft type, and
			/// DISTINCT leaves one row per manufacturer when there are several types.
			/// </summary>
			const string baseSqlQuery = "SELECT DISTINCT MANUFACTURERS.MANUFACTURERID, MANUFACTURERS.MANUFACTURER FROM MANUFACTURERS INNER JOIN AIRCRAFTTYPES ON MANUFACTURERS.MANUFACTURERID=AIRCRAFTTYPES.MANUFACTURERID";
			
			/// <summary>
			/// Accepts only a letter or underscore followed by letters, digits or underscores,
			/// since the value is placed directly into SQL text.
			/// </summary>
			private static Regex mRxFieldName = new Regex( @"^[A-Za-z_][A-Za-z0-9_]*$", RegexOptions.Compiled );
			
			
			public int MANUFACTURERID;
			public string MANUFACTURER;
			
			public static Manufacturer.ListEntry GetById( int pId )
			{
				return CSDatabase.RunSingleQuery<Manufacturer.ListEntry>( baseSqlQuery + " WHERE MANUFACTURERS.MANUFACTURERID=@Id", "@Id", pId );
			}
			
			/// <summary>
			/// Returns an empty array without querying when the array is null or empty. IDs are
			/// written as integers and de-duplicated before they fill the IN list.
			/// </summary>
			public static Manufacturer.ListEntry[] GetList( int[] pIds )
			{
				if ( ( pIds == null ) || ( pIds.Length == 0 ) ) return new Manufacturer.ListEntry[0];
				return CSDatabase.RunQuery<Manufacturer.ListEntry>( baseSqlQuery + " WHERE MANUFACTURERS.MANUFACTURERID IN (" + string.Join( ",", pIds.Select( id => id.ToString() ).Distinct().ToArray() ) + ")" );
			}

			/// <summary>
			/// Loads every joined manufacturer ordered by name and filters in memory. The search
			/// text and each name go through the same RemoveNonLettersDigitsToUpper transform
			/// before the containment test, and blank search text returns the whole list.
			/// </summary>
			public static Manufacturer.ListEntry[] Search( string pSearchString )
			{
				pSearchString = ( pSearchString ?? string.Empty ).RemoveNonLettersDigitsToUpper();
				Manufacturer.ListEntry[] lListEntries = CSDatabase.RunQuery <Manufacturer.ListEntry> ( baseSqlQuery + " ORDER BY MANUFACTURERS.MANUFACTURER" );

				if ( pSearchString != string.Empty )
				{
					lListEntries = lListEntries.Where ( x => x.MANUFACTURER.RemoveNonLettersDigitsToUpper().Contains( pSearchString ) ).ToArray ();
				}

				return lListEntries;
			}

			public static Manufacturer.ListEntry[] GetDistinctAircraftManufacturers()
			{
				return CSDatabase.RunQuery<Manufacturer.ListEntry>( @"SELECT DISTINCT MANUFACTURERS.MANUFACTURERID, MANUFACTURERS.MANUFACTURER FROM MANUFACTURERS JOIN LOG ON AIRCRAFT.AIRCRAFTID=LOG.ACREG JOIN AIRCRAFTTYPES ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID JOIN AIRCRAFT ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID ORDER BY MANUFACTURERS.MANUFACTURER" );
			}

			/// <summary>
			/// A field name that is null or fails mRxFieldName gives an empty array with no query.
			/// A valid name becomes an AIRCRAFT column that must equal 1 in the join condition.
			/// </summary>
			public static Manufacturer.ListEntry[] GetDistinctAircraftManufacturersByCharacteristic( string pCharactersticFieldName )
			{
				if ( ( pCharactersticFieldName == null ) || !mRxFieldName.IsMatch( pCharactersticFieldName ) ) return new Manufacturer.ListEntry[0];
				return CSDatabase.RunQuery<Manufacturer.ListEntry>( String.Format( @"SELECT DISTINCT MANUFACTURERS.MANUFACTURERID, MANUFACTURERS.MANUFACTURER FROM MANUFACTURERS JOIN LOG ON AIRCRAFT.AIRCRAFTID=LOG.ACREG JOIN AIRCRAFTTYPES ON AIRCRAFTTYPES.MANUFACTURERID=MANUFACTURERS.MANUFACTURERID JOIN AIRCRAFT ON AIRCRAFT.AIRCRAFTTYPEID=AIRCRAFTTYPES.AIRCRAFTTYPEID AND AIRCRAFT.{0}=1 ORDER BY MANUFACTURERS.MANUFACTURER", pCharactersticFieldName ) );
			}
		}
	}
}
