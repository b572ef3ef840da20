/*
 * Maps more database columns and child collections of a Flight record onto typed properties, using
 * the Vici CoolStorage object mapper. Every scalar property reads and writes through the inherited
 * GetField and SetField store by a string key. Its MapTo attribute names the column, and NullValue
 * gives the value read when that column is NULL. The ManyToOne properties turn a key column on
 * this row into a TextLookup object. The OneToMany properties expose read-only CSList collections
 * of child rows matched on this flight's XID. No property keeps its own backing field, so every
 * value lives in the CSObject field store, which has an int primary key.
 */
using System;
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    /// <summary>
    /// Represents a Flight object stored in CoolStorage
    /// </summary>
    public partial class Flight : CSObject<Flight, int>, IActionLoggable
    {
        /// <summary>
        /// NullValue(0) makes a NULL column read as 0, which the (Int32) unboxing cast in the
        /// getter depends on, because unboxing null to Int32 throws. The key string passed to
        /// GetField and SetField must stay spelled exactly like the property name.
        /// </summary>
        [MapTo("BLOCKTIMEON_DATEOFFSET"), NullValue(0)]
        public Int32 BLOCKTIMEON_DATEOFFSET { get { return (Int32)GetField("BLOCKTIMEON_DATEOFFSET"); } set { SetField("BLOCKTIMEON_DATEOFFSET", value); } }

        /// <summary>
        /// Same pattern as BLOCKTIMEON_DATEOFFSET: an Int32 column that reads 0 when NULL, with the
        /// column name, property name and field key spelled identically.
        /// </summary>
        [MapTo("DUTYTIMESTART_DATEOFFSET"), NullValue(0)]
        public Int32 DUTYTIMESTART_DATEOFFSET { get { return (Int32)GetField("DUTYTIMESTART_DATEOFFSET"); } set { SetField("DUTYTIMESTART_DATEOFFSET", value); } }

        [MapTo("DUTYTIMEFINISH_DATEOFFSET"), NullValue(0)]
        public Int32 DUTYTIMEFINISH_DATEOFFSET { get { return (Int32)GetField("DUTYTIMEFINISH_DATEOFFSET"); } set { SetField("DUTYTIMEFINISH_DATEOFFSET", value); } }

        /// <summary>
        /// The FAATEX___A column on this row holds a TEXTLOOKUPID value, and the property resolves
        /// it to the matching TextLookup object. If GetField yields null, the reference-type cast
        /// passes null through rather than throwing.
        /// </summary>
        [ManyToOne(LocalKey = "FAATEX___A", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___A { get { return (TextLookup)GetField("FAATEX___A"); } set { SetField("FAATEX___A", value); } }

        /// <summary>
        /// Each FAATEX___ letter is a separate key column into the same TextLookup table, so two
        /// letters may point at the same lookup row; each is read and set independently.
        /// </summary>
        [ManyToOne(LocalKey = "FAATEX___B", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___B { get { return (TextLookup)GetField("FAATEX___B"); } set { SetField("FAATEX___B", value); } }
        
        [ManyToOne(LocalKey = "FAATEX___C", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___C { get { return (TextLookup)GetField("FAATEX___C"); } set { SetField("FAATEX___C", value); } }

        [ManyToOne(LocalKey = "FAATEX___D", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___D { get { return (TextLookup)GetField("FAATEX___D"); } set { SetField("FAATEX___D", value); } }

        [ManyToOne(LocalKey = "FAATEX___E", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___E { get { return (TextLookup)GetField("FAATEX___E"); } set { SetField("FAATEX___E", value); } }

        /// <summary>
        /// No NullValue is given because the type is DateTime?, so a null from GetField casts to an
        /// empty DateTime? and the property reads as null.
        /// </summary>
        [MapTo("LASTTOUCHED")]
        public DateTime? LASTTOUCHED { get { return (DateTime?)GetField("LASTTOUCHED"); } set { SetField("LASTTOUCHED", value); } }

        /// <summary>
        /// The NULL default is written as 0d so that its boxed type is Double, matching the
        /// (Double) unboxing cast in the getter; unboxing requires an exact type match, so an Int32
        /// 0 here would not fit.
        /// </summary>
        [MapTo("DSECOPILOT"), NullValue(0d)]
        public Double DSECOPILOT { get { return (Double)GetField("DSECOPILOT"); } set { SetField("DSECOPILOT", value); } }

        [MapTo("NSECOPILOT"), NullValue(0d)]
        public Double NSECOPILOT { get { return (Double)GetField("NSECOPILOT"); } set { SetField("NSECOPILOT", value); } }

        /// <summary>
        /// FAABOOL properties read false for a NULL column. Letters A to G here and H to O further
        /// down are independent columns, and no getter or setter in this class reads another.
        /// </summary>
        [MapTo("FAABOOL___A"), NullValue(false)]
        public Boolean FAABOOL___A { get { return (Boolean)GetField("FAABOOL___A"); } set { SetField("FAABOOL___A", value); } }

        [MapTo("FAABOOL___B"), NullValue(false)]
        public Boolean FAABOOL___B { get { return (Boolean)GetField("FAABOOL___B"); } set { SetField("FAABOOL___B", value); } }

        [MapTo("FAABOOL___C"), NullValue(false)]
        public Boolean FAABOOL___C { get { return (Boolean)GetField("FAABOOL___C"); } set { SetField("FAABOOL___C", value); } }

        [MapTo("FAABOOL___D"), NullValue(false)]
        public Boolean FAABOOL___D { get { return (Boolean)GetField("FAABOOL___D"); } set { SetField("FAABOOL___D", value); } }

        [MapTo("FAABOOL___E"), NullValue(false)]
        public Boolean FAABOOL___E { get { return (Boolean)GetField("FAABOOL___E"); } set { SetField("FAABOOL___E", value); } }

        [MapTo("FAABOOL___F"), NullValue(false)]
        public Boolean FAABOOL___F { get { return (Boolean)GetField("FAABOOL___F"); } set { SetField("FAABOOL___F", value); } }

        [MapTo("FAABOOL___G"), NullValue(false)]
        public Boolean FAABOOL___G { get { return (Boolean)GetField("FAABOOL___G"); } set { SetField("FAABOOL___G", value); } }

        /// <summary>
        /// Unlike most properties here, the column name (HOLDING) differs from the field key
        /// ("Holding"). The key follows the property name, so renaming Holding means changing both
        /// strings in the accessors to match.
        /// </summary>
        [MapTo("HOLDING"), NullValue(false)]
        public Boolean Holding
        {
            get => (Boolean)GetField("Holding");
            set => SetField("Holding", value);
        }

        /// <summary>
        /// Same split as Holding: the column is COURSETRACKING while GetField and SetField use the
        /// property name CourseTracking as the key.
        /// </summary>
        [MapTo("COURSETRACKING"), NullValue(false)]
        public Boolean CourseTracking
        {
            get => (Boolean)GetField("CourseTracking");
            set => SetField("CourseTracking", value);
        }

        /// <summary>
        /// The NVG counts are plain Int32 columns that read 0 when NULL. The setters apply no range
        /// check, so any Int32, negative included, passes straight to SetField.
        /// </summary>
        [MapTo("NVGTAKEOFFS"), NullValue(0)]
        public Int32 NVGTAKEOFFS { get { return (Int32)GetField("NVGTAKEOFFS"); } set { SetField("NVGTAKEOFFS", value); } }

        [MapTo("NVGLANDINGS"), NullValue(0)]
        public Int32 NVGLANDINGS { get { return (Int32)GetField("NVGLANDINGS"); } set { SetField("NVGLANDINGS", value); } }

        [MapTo("NVGHOVERINGTASKS"), NullValue(0)]
        public Int32 NVGHOVERINGTASKS { get { return (Int32)GetField("NVGHOVERINGTASKS"); } set { SetField("NVGHOVERINGTASKS", value); } }

        [MapTo("NVGDEPAREAARRTASKS"), NullValue(0)]
        public Int32 NVGDEPAREAARRTASKS { get { return (Int32)GetField("NVGDEPAREAARRTASKS"); } set { SetField("NVGDEPAREAARRTASKS", value); } }

        [MapTo("NVGTRANSITIONINGTASKS"), NullValue(0)]
        public Int32 NVGTRANSITIONINGTASKS { get { return (Int32)GetField("NVGTRANSITIONINGTASKS"); } set { SetField("NVGTRANSITIONINGTASKS", value); } }

        [MapTo("NVGOPERATIONS"), NullValue(0)]
        public Int32 NVGOPERATIONS { get { return (Int32)GetField("NVGOPERATIONS"); } set { SetField("NVGOPERATIONS", value); } }

        /// <summary>
        /// Here too the field key is the property name ImportIdentifier rather than the column name
        /// IMPORTIDENTIFIER. The NullValue string is what the getter returns for a NULL column
        /// instead of null.
        /// </summary>
        [MapTo("IMPORTIDENTIFIER"), NullValue("")] 
        public String ImportIdentifier { get { return (String)GetField("ImportIdentifier"); } set { SetField("ImportIdentifier", value); } }

        /// <summary>
        /// FAACAT___4 is a Double column placed among the integer fields. It and FAAINT___4 are
        /// separate columns of different types despite the shared suffix, so do not swap their
        /// casts or NullValue literals.
        /// </summary>
        [MapTo("FAACAT___4"), NullValue(0d)]
        public Double FAACAT___4 { get { return (Double)GetField("FAACAT___4"); } set { SetField("FAACAT___4", value); } }

        /// <summary>
        /// FAAINT letters H through Z and digits 1 through 4 are independent Int32 columns, each
        /// reading 0 when NULL, each keyed by its own property name.
        /// </summary>
        [MapTo("FAAINT___H"), NullValue(0)]
        public Int32 FAAINT___H { get { return (Int32)GetField("FAAINT___H"); } set { SetField("FAAINT___H", value); } }

        [MapTo("FAAINT___I"), NullValue(0)]
        public Int32 FAAINT___I { get { return (Int32)GetField("FAAINT___I"); } set { SetField("FAAINT___I", value); } }

        [MapTo("FAAINT___J"), NullValue(0)]
        public Int32 FAAINT___J { get { return (Int32)GetField("FAAINT___J"); } set { SetField("FAAINT___J", value); } }

        [MapTo("FAAINT___K"), NullValue(0)]
        public Int32 FAAINT___K { get { return (Int32)GetField("FAAINT___K"); } set { SetField("FAAINT___K", value); } }

        [MapTo("FAAINT___L"), NullValue(0)]
        public Int32 FAAINT___L { get { return (Int32)GetField("FAAINT___L"); } set { SetField("FAAINT___L", value); } }

        [MapTo("FAAINT___M"), NullValue(0)]
        public Int32 FAAINT___M { get { return (Int32)GetField("FAAINT___M"); } set { SetField("FAAINT___M", value); } }

        [MapTo("FAAINT___N"), NullValue(0)]
        public Int32 FAAINT___N { get { return (Int32)GetField("FAAINT___N"); } set { SetField("FAAINT___N", value); } }

        [MapTo("FAAINT___O"), NullValue(0)]
        public Int32 FAAINT___O { get { return (Int32)GetField("FAAINT___O"); } set { SetField("FAAINT___O", value); } }

        [MapTo("FAAINT___P"), NullValue(0)]
        public Int32 FAAINT___P { get { return (Int32)GetField("FAAINT___P"); } set { SetField("FAAINT___P", value); } }

        [MapTo("FAAINT___Q"), NullValue(0)]
        public Int32 FAAINT___Q { get { return (Int32)GetField("FAAINT___Q"); } set { SetField("FAAINT___Q", value); } }

        [MapTo("FAAINT___R"), NullValue(0)]
        public Int32 FAAINT___R { get { return (Int32)GetField("FAAINT___R"); } set { SetField("FAAINT___R", value); } }

        [MapTo("FAAINT___S"), NullValue(0)]
        public Int32 FAAINT___S { get { return (Int32)GetField("FAAINT___S"); } set { SetField("FAAINT___S", value); } }

        [MapTo("FAAINT___T"), NullValue(0)]
        public Int32 FAAINT___T { get { return (Int32)GetField("FAAINT___T"); } set { SetField("FAAINT___T", value); } }

        [MapTo("FAAINT___U"), NullValue(0)]
        public Int32 FAAINT___U { get { return (Int32)GetField("FAAINT___U"); } set { SetField("FAAINT___U", value); } }

        [MapTo("FAAINT___V"), NullValue(0)]
        public Int32 FAAINT___V { get { return (Int32)GetField("FAAINT___V"); } set { SetField("FAAINT___V", value); } }

        [MapTo("FAAINT___W"), NullValue(0)]
        public Int32 FAAINT___W { get { return (Int32)GetField("FAAINT___W"); } set { SetField("FAAINT___W", value); } }

        [MapTo("FAAINT___X"), NullValue(0)]
        public Int32 FAAINT___X { get { return (Int32)GetField("FAAINT___X"); } set { SetField("FAAINT___X", value); } }

        [MapTo("FAAINT___Y"), NullValue(0)]
        public Int32 FAAINT___Y { get { return (Int32)GetField("FAAINT___Y"); } set { SetField("FAAINT___Y", value); } }

        [MapTo("FAAINT___Z"), NullValue(0)]
        public Int32 FAAINT___Z { get { return (Int32)GetField("FAAINT___Z"); } set { SetField("FAAINT___Z", value); } }

        [MapTo("FAAINT___1"), NullValue(0)]
        public Int32 FAAINT___1 { get { return (Int32)GetField("FAAINT___1"); } set { SetField("FAAINT___1", value); } }

        [MapTo("FAAINT___2"), NullValue(0)]
        public Int32 FAAINT___2 { get { return (Int32)GetField("FAAINT___2"); } set { SetField("FAAINT___2", value); } }

        [MapTo("FAAINT___3"), NullValue(0)]
        public Int32 FAAINT___3 { get { return (Int32)GetField("FAAINT___3"); } set { SetField("FAAINT___3", value); } }

        [MapTo("FAAINT___4"), NullValue(0)]
        public Int32 FAAINT___4 { get { return (Int32)GetField("FAAINT___4"); } set { SetField("FAAINT___4", value); } }

        /// <summary>
        /// CreatedAt, like LASTTOUCHED, is a nullable DateTime with no NullValue, so it can read
        /// and be set to null. Its field key is the property name while the column is CREATEDAT.
        /// </summary>
        [MapTo("CREATEDAT")]
        public DateTime? CreatedAt { get { return (DateTime?)GetField("CreatedAt"); } set { SetField("CreatedAt", value); } }

        /// <summary>
        /// FAACAT___5 to ___8 follow FAACAT___4: Double columns whose NULL default is the double
        /// literal 0d to suit the (Double) cast.
        /// </summary>
        [MapTo("FAACAT___5"), NullValue(0d)]
        public Double FAACAT___5 { get { return (Double)GetField("FAACAT___5"); } set { SetField("FAACAT___5", value); } }

        [MapTo("FAACAT___6"), NullValue(0d)]
        public Double FAACAT___6 { get { return (Double)GetField("FAACAT___6"); } set { SetField("FAACAT___6", value); } }

        [MapTo("FAACAT___7"), NullValue(0d)]
        public Double FAACAT___7 { get { return (Double)GetField("FAACAT___7"); } set { SetField("FAACAT___7", value); } }

        [MapTo("FAACAT___8"), NullValue(0d)]
        public Double FAACAT___8 { get { return (Double)GetField("FAACAT___8"); } set { SetField("FAACAT___8", value); } }

        /// <summary>
        /// FAABOOL___H to ___O continue the Boolean series begun with ___A, with the same false
        /// default for NULL.
        /// </summary>
        [MapTo("FAABOOL___H"), NullValue(false)]
        public Boolean FAABOOL___H { get { return (Boolean)GetField("FAABOOL___H"); } set { SetField("FAABOOL___H", value); } }

        [MapTo("FAABOOL___I"), NullValue(false)]
        public Boolean FAABOOL___I { get { return (Boolean)GetField("FAABOOL___I"); } set { SetField("FAABOOL___I", value); } }

        [MapTo("FAABOOL___J"), NullValue(false)]
        public Boolean FAABOOL___J { get { return (Boolean)GetField("FAABOOL___J"); } set { SetField("FAABOOL___J", value); } }

        [MapTo("FAABOOL___K"), NullValue(false)]
        public Boolean FAABOOL___K { get { return (Boolean)GetField("FAABOOL___K"); } set { SetField("FAABOOL___K", value); } }

        [MapTo("FAABOOL___L"), NullValue(false)]
        public Boolean FAABOOL___L { get { return (Boolean)GetField("FAABOOL___L"); } set { SetField("FAABOOL___L", value); } }

        [MapTo("FAABOOL___M"), NullValue(false)]
        public Boolean FAABOOL___M { get { return (Boolean)GetField("FAABOOL___M"); } set { SetField("FAABOOL___M", value); } }

        [MapTo("FAABOOL___N"), NullValue(false)]
        public Boolean FAABOOL___N { get { return (Boolean)GetField("FAABOOL___N"); } set { SetField("FAABOOL___N", value); } }

        [MapTo("FAABOOL___O"), NullValue(false)]
        public Boolean FAABOOL___O { get { return (Boolean)GetField("FAABOOL___O"); } set { SetField("FAABOOL___O", value); } }

        /// <summary>
        /// FAATEX___F to ___O extend the TextLookup references begun with ___A. Each LocalKey names
        /// its own column on this row, and all of them use TEXTLOOKUPID as the foreign key.
        /// </summary>
        [ManyToOne(LocalKey = "FAATEX___F", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___F { get { return (TextLookup)GetField("FAATEX___F"); } set { SetField("FAATEX___F", value); } }

        [ManyToOne(LocalKey = "FAATEX___G", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___G { get { return (TextLookup)GetField("FAATEX___G"); } set { SetField("FAATEX___G", value); } }

        [ManyToOne(LocalKey = "FAATEX___H", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___H { get { return (TextLookup)GetField("FAATEX___H"); } set { SetField("FAATEX___H", value); } }

        [ManyToOne(LocalKey = "FAATEX___I", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___I { get { return (TextLookup)GetField("FAATEX___I"); } set { SetField("FAATEX___I", value); } }

        [ManyToOne(LocalKey = "FAATEX___J", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___J { get { return (TextLookup)GetField("FAATEX___J"); } set { SetField("FAATEX___J", value); } }

        [ManyToOne(LocalKey = "FAATEX___K", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___K { get { return (TextLookup)GetField("FAATEX___K"); } set { SetField("FAATEX___K", value); } }

        [ManyToOne(LocalKey = "FAATEX___L", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___L { get { return (TextLookup)GetField("FAATEX___L"); } set { SetField("FAATEX___L", value); } }

        [ManyToOne(LocalKey = "FAATEX___M", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___M { get { return (TextLookup)GetField("FAATEX___M"); } set { SetField("FAATEX___M", value); } }

        [ManyToOne(LocalKey = "FAATEX___N", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___N { get { return (TextLookup)GetField("FAATEX___N"); } set { SetField("FAATEX___N", value); } }

        [ManyToOne(LocalKey = "FAATEX___O", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup FAATEX___O { get { return (TextLookup)GetField("FAATEX___O"); } set { SetField("FAATEX___O", value); } }

        /// <summary>
        /// FAACAT___9 is declared after the TextLookup block but behaves like FAACAT___5 to ___8.
        /// </summary>
        [MapTo("FAACAT___9"), NullValue(0d)]
        public Double FAACAT___9 { get { return (Double)GetField("FAACAT___9"); } set { SetField("FAACAT___9", value); } }

        /// <summary>
        /// Child EtcText rows are those whose XID column equals this flight's XID. The property has
        /// only a getter, so callers work with the CSList it returns rather than assigning a new
        /// one.
        /// </summary>
        [OneToMany(LocalKey = "XID", ForeignKey = "XID")]
        public CSList<EtcText> EtcTexts
        {
            // The key "EtcTexts" is the property name, so it must change with any rename of the
            // property.
            get { return (CSList<EtcText>)GetField("EtcTexts"); }
        }

        /// <summary>
        /// Approaches uses the same XID-to-XID match as EtcTexts. The expression-bodied getter
        /// behaves the same as the block-bodied getters on the other lists.
        /// </summary>
        [OneToMany(LocalKey = "XID", ForeignKey = "XID")]
        public CSList<Approach> Approaches
        {
            get => (CSList<Approach>)GetField("Approaches");
        }

        /// <summary>
        /// LogDocuments are matched on XID like the lists above, and are returned through the same
        /// read-only property shape.
        /// </summary>
        [OneToMany(LocalKey = "XID", ForeignKey = "XID")]
        public CSList<LogDocument> LogDocuments
        {
            get { return (CSList<LogDocument>)GetField("LogDocuments"); }
        }

        /// <summary>
        /// LogPhotos are matched on XID in the same way as LogDocuments.
        /// </summary>
        [OneToMany(LocalKey = "XID", ForeignKey = "XID")]
        public CSList<LogPhoto> LogPhotos
        {
            get { return (CSList<LogPhoto>)GetField("LogPhotos"); }
        }

        /// <summary>
        /// Unlike the other lists, Milestones matches this flight's XID against the child's
        /// ASSOCIATEDFLIGHT column rather than its XID. For example, a flight whose XID is 42 lists
        /// every Milestone whose ASSOCIATEDFLIGHT is 42, whatever that Milestone's own XID is.
        /// </summary>
        [OneToMany(LocalKey = "XID", ForeignKey = "ASSOCIATEDFLIGHT")]
        public CSList<Milestone> Milestones
        {
            get { return (CSList<Milestone>)GetField("Milestones"); }
        }

        /// <summary>
        /// RouteViaItems returns RouteVia rows matched on XID. Its field key is the property name
        /// "RouteViaItems", not the child type name, so the string must track the property.
        /// </summary>
        [OneToMany(LocalKey = "XID", ForeignKey = "XID")]
        public CSList<RouteVia> RouteViaItems
        {
            get { return (CSList<RouteVia>)GetField("RouteViaItems"); }
        }
    }
}
