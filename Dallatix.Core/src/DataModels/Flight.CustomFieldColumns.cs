/*
 * Maps the columns of one flight row onto typed C# properties through the Vici.CoolStorage object
 * mapper. Each scalar property is bound to its column by MapTo and carries a NullValue that stands
 * for a database null, so a missing value reads as 0, 0d or an empty string. Each Person,
 * TextLookup and Schedule property is a ManyToOne relation: the LocalKey column on the flight row
 * holds a key that is matched against the ForeignKey column of the related table. No property has
 * a backing field. Every getter and setter goes through CSObject's GetField and SetField, keyed by
 * the property's own name, so the mapper owns all the values.
 */
using Vici.CoolStorage;

namespace Dallatix.Core.DataModels
{
    public partial class Flight : CSObject<Flight, int>, IActionLoggable
    {

        /// <summary>
        /// MapTo names the column, and NullValue(0d) is the value that stands for a null in it. A
        /// flight with nothing stored in FAAMONEY___B therefore reads as 0, and callers cannot tell
        /// that apart from a stored 0. The literal is written 0d rather than 0 so that its type is
        /// double, like the property's. The getter's (double) cast unboxes, and unboxing needs the
        /// boxed value to be exactly that type.
        /// </summary>
        [MapTo("FAAMONEY___B")]
        [NullValue(0d)]
        public double FAAMONEY___B
        {
            // The key passed to GetField is the property name, not the column name. Here the two
            // happen to be the same, but Airline, HandlingRole, RecordType and Schedule show them
            // differing. Renaming a property therefore means changing this string to match.
            get => (double) GetField("FAAMONEY___B");
            // SetField uses the same key as the getter. The two strings must stay identical, or
            // the setter and getter would address different fields.
            set => SetField("FAAMONEY___B", value);
        }


        /// <summary>
        /// FAACREW___F is the column on the flight row that holds the key, and XID is the Person
        /// column it is matched against. The getter returns a Person object rather than the raw
        /// key, and the setter takes a Person. A caller holding only an XID value must therefore
        /// obtain the Person before assigning it. There is no NullValue here, and a null from
        /// GetField passes through the reference cast unchanged, so callers must be ready for a
        /// null Person.
        /// </summary>
        [ManyToOne(LocalKey = "FAACREW___F", ForeignKey = "XID")]
        public Person FAACREW___F
        {
            get => (Person) GetField("FAACREW___F");
            set => SetField("FAACREW___F", value);
        }


        [ManyToOne(LocalKey = "FAACREW___N", ForeignKey = "XID")]
        public Person FAACREW___N
        {
            get => (Person) GetField("FAACREW___N");
            set => SetField("FAACREW___N", value);
        }


        [ManyToOne(LocalKey = "FAACREW___J", ForeignKey = "XID")]
        public Person FAACREW___J
        {
            get => (Person) GetField("FAACREW___J");
            set => SetField("FAACREW___J", value);
        }


        [ManyToOne(LocalKey = "FAACREW___K", ForeignKey = "XID")]
        public Person FAACREW___K
        {
            get => (Person) GetField("FAACREW___K");
            set => SetField("FAACREW___K", value);
        }


        /// <summary>
        /// An int column, so the null value is the int literal 0 rather than 0d. That keeps the
        /// type of the null value the same as the unboxing cast in the getter.
        /// </summary>
        [MapTo("FAAINT___A")]
        [NullValue(0)]
        public int FAAINT___A
        {
            get => (int) GetField("FAAINT___A");
            set => SetField("FAAINT___A", value);
        }


        [MapTo("FAAINT___B")]
        [NullValue(0)]
        public int FAAINT___B
        {
            get => (int) GetField("FAAINT___B");
            set => SetField("FAAINT___B", value);
        }


        [MapTo("FAATPF___Q")]
        [NullValue(0d)]
        public double FAATPF___Q
        {
            get => (double) GetField("FAATPF___Q");
            set => SetField("FAATPF___Q", value);
        }


        [ManyToOne(LocalKey = "FAACREW___I", ForeignKey = "XID")]
        public Person FAACREW___I
        {
            get => (Person) GetField("FAACREW___I");
            set => SetField("FAACREW___I", value);
        }


        [MapTo("FAAMONEY___C")]
        [NullValue(0d)]
        public double FAAMONEY___C
        {
            get => (double) GetField("FAAMONEY___C");
            set => SetField("FAAMONEY___C", value);
        }


        [MapTo("FAAMONEY___O")]
        [NullValue(0d)]
        public double FAAMONEY___O
        {
            get => (double) GetField("FAAMONEY___O");
            set => SetField("FAAMONEY___O", value);
        }


        [MapTo("FAACAT___F")]
        [NullValue(0d)]
        public double FAACAT___F
        {
            get => (double) GetField("FAACAT___F");
            set => SetField("FAACAT___F", value);
        }


        [MapTo("FAATPF___V")]
        [NullValue(0d)]
        public double FAATPF___V
        {
            get => (double) GetField("FAATPF___V");
            set => SetField("FAATPF___V", value);
        }


        [MapTo("FAATPF___W")]
        [NullValue(0d)]
        public double FAATPF___W
        {
            get => (double) GetField("FAATPF___W");
            set => SetField("FAATPF___W", value);
        }


        [MapTo("FAATPF___X")]
        [NullValue(0d)]
        public double FAATPF___X
        {
            get => (double) GetField("FAATPF___X");
            set => SetField("FAATPF___X", value);
        }


        [MapTo("FAATPF___Y")]
        [NullValue(0d)]
        public double FAATPF___Y
        {
            get => (double) GetField("FAATPF___Y");
            set => SetField("FAATPF___Y", value);
        }


        [MapTo("FAATPF___Z")]
        [NullValue(0d)]
        public double FAATPF___Z
        {
            get => (double) GetField("FAATPF___Z");
            set => SetField("FAATPF___Z", value);
        }


        [MapTo("FAATPF___2")]
        [NullValue(0d)]
        public double FAATPF___2
        {
            get => (double) GetField("FAATPF___2");
            set => SetField("FAATPF___2", value);
        }


        [MapTo("FAATPF___3")]
        [NullValue(0d)]
        public double FAATPF___3
        {
            get => (double) GetField("FAATPF___3");
            set => SetField("FAATPF___3", value);
        }


        [MapTo("FAACAT___C")]
        [NullValue(0d)]
        public double FAACAT___C
        {
            get => (double) GetField("FAACAT___C");
            set => SetField("FAACAT___C", value);
        }


        [MapTo("FAACAT___O")]
        [NullValue(0d)]
        public double FAACAT___O
        {
            get => (double) GetField("FAACAT___O");
            set => SetField("FAACAT___O", value);
        }


        [MapTo("FAACAT___U")]
        [NullValue(0d)]
        public double FAACAT___U
        {
            get => (double) GetField("FAACAT___U");
            set => SetField("FAACAT___U", value);
        }


        [MapTo("FAATPF___8")]
        [NullValue(0d)]
        public double FAATPF___8
        {
            get => (double) GetField("FAATPF___8");
            set => SetField("FAATPF___8", value);
        }


        [MapTo("FAACAT___P")]
        [NullValue(0d)]
        public double FAACAT___P
        {
            get => (double) GetField("FAACAT___P");
            set => SetField("FAACAT___P", value);
        }


        [MapTo("FAACAT___Q")]
        [NullValue(0d)]
        public double FAACAT___Q
        {
            get => (double) GetField("FAACAT___Q");
            set => SetField("FAACAT___Q", value);
        }


        /// <summary>
        /// The value is kept as text, not as a DateTime. Any parsing or validation is left to
        /// callers, and the setter stores whatever string it is given. Because a null column reads
        /// as "", calls on the result such as Trim() do not throw when nothing is stored.
        /// </summary>
        [MapTo("BLOCKTIMEOFF")]
        [NullValue("")]
        public string BLOCKTIMEOFF
        {
            get => (string) GetField("BLOCKTIMEOFF");
            set => SetField("BLOCKTIMEOFF", value);
        }


        /// <summary>
        /// This is held as a string like BLOCKTIMEOFF, so comparing the two values is a text
        /// comparison. For example, "9:05" sorts after "10:00", so callers must parse both before
        /// ordering them.
        /// </summary>
        [MapTo("BLOCKTIMEON")]
        [NullValue("")]
        public string BLOCKTIMEON
        {
            get => (string) GetField("BLOCKTIMEON");
            set => SetField("BLOCKTIMEON", value);
        }


        [MapTo("FAATPF___H")]
        [NullValue(0d)]
        public double FAATPF___H
        {
            get => (double) GetField("FAATPF___H");
            set => SetField("FAATPF___H", value);
        }


        [MapTo("FAATPF___R")]
        [NullValue(0d)]
        public double FAATPF___R
        {
            get => (double) GetField("FAATPF___R");
            set => SetField("FAATPF___R", value);
        }


        /// <summary>
        /// Like every crew relation here, this one is matched on Person.XID. Each relation has its
        /// own key column on the flight row, and nothing in this class stops two of them from
        /// referring to the same Person.
        /// </summary>
        [ManyToOne(LocalKey = "FAACREW___C", ForeignKey = "XID")]
        public Person FAACREW___C
        {
            get => (Person) GetField("FAACREW___C");
            set => SetField("FAACREW___C", value);
        }


        [ManyToOne(LocalKey = "FAACREW___L", ForeignKey = "XID")]
        public Person FAACREW___L
        {
            get => (Person) GetField("FAACREW___L");
            set => SetField("FAACREW___L", value);
        }


        [MapTo("FAAMONEY___D")]
        [NullValue(0d)]
        public double FAAMONEY___D
        {
            get => (double) GetField("FAAMONEY___D");
            set => SetField("FAAMONEY___D", value);
        }


        [MapTo("FAACAT___M")]
        [NullValue(0d)]
        public double FAACAT___M
        {
            get => (double) GetField("FAACAT___M");
            set => SetField("FAACAT___M", value);
        }


        [ManyToOne(LocalKey = "FAACREW___D", ForeignKey = "XID")]
        public Person FAACREW___D
        {
            get => (Person) GetField("FAACREW___D");
            set => SetField("FAACREW___D", value);
        }


        [ManyToOne(LocalKey = "FAACREW___E", ForeignKey = "XID")]
        public Person FAACREW___E
        {
            get => (Person) GetField("FAACREW___E");
            set => SetField("FAACREW___E", value);
        }


        [ManyToOne(LocalKey = "FAACREW___H", ForeignKey = "XID")]
        public Person FAACREW___H
        {
            get => (Person) GetField("FAACREW___H");
            set => SetField("FAACREW___H", value);
        }


        [ManyToOne(LocalKey = "FAACREW___O", ForeignKey = "XID")]
        public Person FAACREW___O
        {
            get => (Person) GetField("FAACREW___O");
            set => SetField("FAACREW___O", value);
        }


        [MapTo("FAATPF___J")]
        [NullValue(0d)]
        public double FAATPF___J
        {
            get => (double) GetField("FAATPF___J");
            set => SetField("FAATPF___J", value);
        }


        [MapTo("FAAMONEY___L")]
        [NullValue(0d)]
        public double FAAMONEY___L
        {
            get => (double) GetField("FAAMONEY___L");
            set => SetField("FAAMONEY___L", value);
        }


        [MapTo("FAAMONEY___U")]
        [NullValue(0d)]
        public double FAAMONEY___U
        {
            get => (double) GetField("FAAMONEY___U");
            set => SetField("FAAMONEY___U", value);
        }


        [MapTo("FAAMONEY___V")]
        [NullValue(0d)]
        public double FAAMONEY___V
        {
            get => (double) GetField("FAAMONEY___V");
            set => SetField("FAAMONEY___V", value);
        }


        [MapTo("FAAMONEY___W")]
        [NullValue(0d)]
        public double FAAMONEY___W
        {
            get => (double) GetField("FAAMONEY___W");
            set => SetField("FAAMONEY___W", value);
        }


        [MapTo("FAACAT___D")]
        [NullValue(0d)]
        public double FAACAT___D
        {
            get => (double) GetField("FAACAT___D");
            set => SetField("FAACAT___D", value);
        }


        [MapTo("FAAMONEY___F")]
        [NullValue(0d)]
        public double FAAMONEY___F
        {
            get => (double) GetField("FAAMONEY___F");
            set => SetField("FAAMONEY___F", value);
        }


        [MapTo("FAATPF___I")]
        [NullValue(0d)]
        public double FAATPF___I
        {
            get => (double) GetField("FAATPF___I");
            set => SetField("FAATPF___I", value);
        }


        /// <summary>
        /// The FAAINT properties are int, unlike the double FAAMONEY, FAATPF and FAACAT ones.
        /// Assigning a computed double to one needs an explicit cast by the caller, which truncates
        /// toward zero: (int)2.7 gives 2 and (int)-2.7 gives -2.
        /// </summary>
        [MapTo("FAAINT___C")]
        [NullValue(0)]
        public int FAAINT___C
        {
            get => (int) GetField("FAAINT___C");
            set => SetField("FAAINT___C", value);
        }


        [MapTo("FAAMONEY___P")]
        [NullValue(0d)]
        public double FAAMONEY___P
        {
            get => (double) GetField("FAAMONEY___P");
            set => SetField("FAAMONEY___P", value);
        }


        [MapTo("FAAMONEY___Q")]
        [NullValue(0d)]
        public double FAAMONEY___Q
        {
            get => (double) GetField("FAAMONEY___Q");
            set => SetField("FAAMONEY___Q", value);
        }


        [MapTo("FAATPF___1")]
        [NullValue(0d)]
        public double FAATPF___1
        {
            get => (double) GetField("FAATPF___1");
            set => SetField("FAATPF___1", value);
        }


        [MapTo("FAATPF___7")]
        [NullValue(0d)]
        public double FAATPF___7
        {
            get => (double) GetField("FAATPF___7");
            set => SetField("FAATPF___7", value);
        }


        [MapTo("FAAMONEY___E")]
        [NullValue(0d)]
        public double FAAMONEY___E
        {
            get => (double) GetField("FAAMONEY___E");
            set => SetField("FAAMONEY___E", value);
        }


        [MapTo("FAAMONEY___G")]
        [NullValue(0d)]
        public double FAAMONEY___G
        {
            get => (double) GetField("FAAMONEY___G");
            set => SetField("FAAMONEY___G", value);
        }


        [MapTo("FAACAT___R")]
        [NullValue(0d)]
        public double FAACAT___R
        {
            get => (double) GetField("FAACAT___R");
            set => SetField("FAACAT___R", value);
        }


        [MapTo("FAACAT___T")]
        [NullValue(0d)]
        public double FAACAT___T
        {
            get => (double) GetField("FAACAT___T");
            set => SetField("FAACAT___T", value);
        }


        /// <summary>
        /// XCCANADA follows the same pattern as the FAA double columns. Its name is used unchanged
        /// for the property, the column and the field key, so all three must change together.
        /// </summary>
        [MapTo("XCCANADA")]
        [NullValue(0d)]
        public double XCCANADA
        {
            get => (double) GetField("XCCANADA");
            set => SetField("XCCANADA", value);
        }


        [MapTo("FAAMONEY___N")]
        [NullValue(0d)]
        public double FAAMONEY___N
        {
            get => (double) GetField("FAAMONEY___N");
            set => SetField("FAAMONEY___N", value);
        }


        [MapTo("FAATPF___4")]
        [NullValue(0d)]
        public double FAATPF___4
        {
            get => (double) GetField("FAATPF___4");
            set => SetField("FAATPF___4", value);
        }


        [MapTo("FAATPF___5")]
        [NullValue(0d)]
        public double FAATPF___5
        {
            get => (double) GetField("FAATPF___5");
            set => SetField("FAATPF___5", value);
        }


        [MapTo("FAAMONEY___M")]
        [NullValue(0d)]
        public double FAAMONEY___M
        {
            get => (double) GetField("FAAMONEY___M");
            set => SetField("FAAMONEY___M", value);
        }


        [MapTo("FAACAT___S")]
        [NullValue(0d)]
        public double FAACAT___S
        {
            get => (double) GetField("FAACAT___S");
            set => SetField("FAACAT___S", value);
        }


        [MapTo("FAATPF___N")]
        [NullValue(0d)]
        public double FAATPF___N
        {
            get => (double) GetField("FAATPF___N");
            set => SetField("FAATPF___N", value);
        }


        [MapTo("FAAMONEY___I")]
        [NullValue(0d)]
        public double FAAMONEY___I
        {
            get => (double) GetField("FAAMONEY___I");
            set => SetField("FAAMONEY___I", value);
        }


        [MapTo("FAATPF___K")]
        [NullValue(0d)]
        public double FAATPF___K
        {
            get => (double) GetField("FAATPF___K");
            set => SetField("FAATPF___K", value);
        }


        [MapTo("FAAMONEY___K")]
        [NullValue(0d)]
        public double FAAMONEY___K
        {
            get => (double) GetField("FAAMONEY___K");
            set => SetField("FAAMONEY___K", value);
        }


        [MapTo("FAAMONEY___R")]
        [NullValue(0d)]
        public double FAAMONEY___R
        {
            get => (double) GetField("FAAMONEY___R");
            set => SetField("FAAMONEY___R", value);
        }


        [MapTo("FAAMONEY___S")]
        [NullValue(0d)]
        public double FAAMONEY___S
        {
            get => (double) GetField("FAAMONEY___S");
            set => SetField("FAAMONEY___S", value);
        }


        [MapTo("FAACAT___H")]
        [NullValue(0d)]
        public double FAACAT___H
        {
            get => (double) GetField("FAACAT___H");
            set => SetField("FAACAT___H", value);
        }


        [MapTo("FAATPF___6")]
        [NullValue(0d)]
        public double FAATPF___6
        {
            get => (double) GetField("FAATPF___6");
            set => SetField("FAATPF___6", value);
        }


        [MapTo("FAAMONEY___J")]
        [NullValue(0d)]
        public double FAAMONEY___J
        {
            get => (double) GetField("FAAMONEY___J");
            set => SetField("FAAMONEY___J", value);
        }


        [MapTo("FAACAT___J")]
        [NullValue(0d)]
        public double FAACAT___J
        {
            get => (double) GetField("FAACAT___J");
            set => SetField("FAACAT___J", value);
        }


        [MapTo("FAAINT___D")]
        [NullValue(0)]
        public int FAAINT___D
        {
            get => (int) GetField("FAAINT___D");
            set => SetField("FAAINT___D", value);
        }


        [MapTo("FAAMONEY___X")]
        [NullValue(0d)]
        public double FAAMONEY___X
        {
            get => (double) GetField("FAAMONEY___X");
            set => SetField("FAAMONEY___X", value);
        }


        [MapTo("FAAINT___E")]
        [NullValue(0)]
        public int FAAINT___E
        {
            get => (int) GetField("FAAINT___E");
            set => SetField("FAAINT___E", value);
        }


        [MapTo("FAAMONEY___Y")]
        [NullValue(0d)]
        public double FAAMONEY___Y
        {
            get => (double) GetField("FAAMONEY___Y");
            set => SetField("FAAMONEY___Y", value);
        }


        [MapTo("FAAINT___F")]
        [NullValue(0)]
        public int FAAINT___F
        {
            get => (int) GetField("FAAINT___F");
            set => SetField("FAAINT___F", value);
        }


        [MapTo("FAAINT___G")]
        [NullValue(0)]
        public int FAAINT___G
        {
            get => (int) GetField("FAAINT___G");
            set => SetField("FAAINT___G", value);
        }


        [MapTo("FAAMONEY___H")]
        [NullValue(0d)]
        public double FAAMONEY___H
        {
            get => (double) GetField("FAAMONEY___H");
            set => SetField("FAAMONEY___H", value);
        }


        [MapTo("FAAMONEY___T")]
        [NullValue(0d)]
        public double FAAMONEY___T
        {
            get => (double) GetField("FAAMONEY___T");
            set => SetField("FAAMONEY___T", value);
        }


        /// <summary>
        /// Despite the column name, this is not a text field. It is a relation to Person, matched
        /// on XID like the FAACREW ones, so the getter yields a Person object or null, never a name
        /// string.
        /// </summary>
        [ManyToOne(LocalKey = "NAMEOFP1", ForeignKey = "XID")]
        public Person NAMEOFP1
        {
            get => (Person) GetField("NAMEOFP1");
            set => SetField("NAMEOFP1", value);
        }


        [ManyToOne(LocalKey = "FAACREW___M", ForeignKey = "XID")]
        public Person FAACREW___M
        {
            get => (Person) GetField("FAACREW___M");
            set => SetField("FAACREW___M", value);
        }


        [MapTo("FAACAT___K")]
        [NullValue(0d)]
        public double FAACAT___K
        {
            get => (double) GetField("FAACAT___K");
            set => SetField("FAACAT___K", value);
        }


        [MapTo("FAACAT___L")]
        [NullValue(0d)]
        public double FAACAT___L
        {
            get => (double) GetField("FAACAT___L");
            set => SetField("FAACAT___L", value);
        }


        [MapTo("FAATPF___0")]
        [NullValue(0d)]
        public double FAATPF___0
        {
            get => (double) GetField("FAATPF___0");
            set => SetField("FAATPF___0", value);
        }


        /// <summary>
        /// The setter passes any int through, including negative ones. No range is enforced in this
        /// property, and a null column reads as 0.
        /// </summary>
        [MapTo("NBLEGS")]
        [NullValue(0)]
        public int NBLEGS
        {
            get => (int) GetField("NBLEGS");
            set => SetField("NBLEGS", value);
        }


        /// <summary>
        /// AIRLINE on the flight row is matched against TEXTLOOKUPID of a TextLookup row, so the
        /// airline comes back as a TextLookup object rather than a string. The column is uppercase
        /// while the property and field key are Airline.
        /// </summary>
        [ManyToOne(LocalKey = "AIRLINE", ForeignKey = "TEXTLOOKUPID")]
        public TextLookup Airline
        {
            // The key "Airline" follows the property name, as in every getter here, not the column
            // name AIRLINE given in LocalKey.
            get => (TextLookup) GetField("Airline");
            set => SetField("Airline", value);
        }


        /// <summary>
        /// The column HANDLINGROLE is exposed under a mixed-case property name. The raw int is
        /// returned and stored as given, with no enum conversion or range check between callers and
        /// the column.
        /// </summary>
        [MapTo("HANDLINGROLE")]
        [NullValue(0)]
        public int HandlingRole
        {
            get => (int) GetField("HandlingRole");
            set => SetField("HandlingRole", value);
        }


        /// <summary>
        /// RECORDTYPE is read through the key "RecordType". A null column reads as "", so code that
        /// tests for a missing record type has to compare against "" rather than null.
        /// </summary>
        [MapTo("RECORDTYPE")]
        [NullValue("")]
        public string RecordType
        {
            get => (string) GetField("RecordType");
            set => SetField("RecordType", value);
        }




        /// <summary>
        /// The FAACAT properties from here through FAACAT___3 repeat the double mapping with 0d as
        /// the null value. Adding another column means repeating all three parts together: MapTo
        /// with the column, a NullValue of the property's own type, and identical GetField and
        /// SetField keys.
        /// </summary>
        [MapTo("FAACAT___W")]
        [NullValue(0d)]
        public double FAACAT___W
        {
            get => (double) GetField("FAACAT___W");
            set => SetField("FAACAT___W", value);
        }


        [MapTo("FAACAT___X")]
        [NullValue(0d)]
        public double FAACAT___X
        {
            get => (double) GetField("FAACAT___X");
            set => SetField("FAACAT___X", value);
        }


        [MapTo("FAACAT___Y")]
        [NullValue(0d)]
        public double FAACAT___Y
        {
            get => (double) GetField("FAACAT___Y");
            set => SetField("FAACAT___Y", value);
        }


        [MapTo("FAACAT___Z")]
        [NullValue(0d)]
        public double FAACAT___Z
        {
            get => (double) GetField("FAACAT___Z");
            set => SetField("FAACAT___Z", value);
        }


        [MapTo("FAACAT___1")]
        [NullValue(0d)]
        public double FAACAT___1
        {
            get => (double) GetField("FAACAT___1");
            set => SetField("FAACAT___1", value);
        }


        [MapTo("FAACAT___2")]
        [NullValue(0d)]
        public double FAACAT___2
        {
            get => (double) GetField("FAACAT___2");
            set => SetField("FAACAT___2", value);
        }


        [MapTo("FAACAT___3")]
        [NullValue(0d)]
        public double FAACAT___3
        {
            get => (double) GetField("FAACAT___3");
            set => SetField("FAACAT___3", value);
        }



        /// <summary>
        ///     Related schedule.
        /// </summary>
        [ManyToOne(LocalKey = "SCHEDULEID", ForeignKey = "ID")]
        public Schedule Schedule
        {
            // SCHEDULEID on the flight row is matched against the ID column of Schedule, and the
            // field key is the property name "Schedule", not SCHEDULEID. Assigning a Schedule sets
            // the relation as a whole, and a null from GetField reaches callers as a null
            // Schedule.
            get => (Schedule) GetField("Schedule");
            set => SetField("Schedule", value);
        }

        /// <summary>
        /// An int column with 0 as its null value, so a row with no stored offset reads the same as
        /// an explicit 0. The three _DATEOFFSET properties behave identically apart from their
        /// column names.
        /// </summary>
        [MapTo("DEPARTURETIME_DATEOFFSET")]
        [NullValue(0)]
        public int DEPARTURETIME_DATEOFFSET
        {
            get => (int)GetField("DEPARTURETIME_DATEOFFSET");
            set => SetField("DEPARTURETIME_DATEOFFSET", value);
        }

        [MapTo("ARRIVALTIME_DATEOFFSET")]
        [NullValue(0)]
        public int ARRIVALTIME_DATEOFFSET
        {
            get => (int)GetField("ARRIVALTIME_DATEOFFSET");
            set => SetField("ARRIVALTIME_DATEOFFSET", value);
        }

        /// <summary>
        /// This offset is a separate column from the BLOCKTIMEOFF string, and the two setters write
        /// different fields. Setting one leaves the other unchanged, so a caller changing both must
        /// assign each.
        /// </summary>
        [MapTo("BLOCKTIMEOFF_DATEOFFSET")]
        [NullValue(0)]
        public int BLOCKTIMEOFF_DATEOFFSET
        {
            get => (int)GetField("BLOCKTIMEOFF_DATEOFFSET");
            set => SetField("BLOCKTIMEOFF_DATEOFFSET", value);
        }
    }
}
