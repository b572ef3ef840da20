/*
 * Serves as the abstract base for report settings. The constructor sets defaults, and FromJsonBase
 * then overwrites whatever the JSON supplies. Subclasses list their editable options through
 * GetDescriptorBase, which reads descriptor attributes by reflection. Lengths are stored as
 * UnitsNet values under JSON names ending in "Length", while read-only companions take the plain
 * JSON names and emit rounded numbers in the current MeasurementUnit. PageSize is derived on each
 * read from the page format, the custom size and the orientation.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ReportEngine
{
    public abstract partial class ReportOptions
    {
        /// <summary>
        /// The first two fields are created lazily by their getters and stay null until first read.
        /// The pageSize field is rebuilt on every PageSize read.
        /// </summary>
        private Size signatureSize;
        private Size customPageSize;
        private Size pageSize;

        /// <summary>
        /// A derived constructor runs after this one, so a subclass can replace any of these
        /// defaults.
        /// </summary>
        public ReportOptions()
        {
            PageMargin = new Margin(UnitsNet.Length.FromDtpPoints(20));
            FontSize = 12;

            PageOrientation = Orientation.Landscape;
            PageFormat = Format.A4;

            GenerateOn = true;
            Contact = Contact.FromSetup;
            PageNumber = PageNumber.None;
            PageNumberPosition = PageNumberPosition.BottomRight;
            MeasurementUnit = MeasurementUnit.DTPpoint;
            ZeroValues = ZeroValues.NormalLighter;

            LogoName = "DALLATIX";
            LogoPath = string.Empty;

            PilotsSignature = false;
            PilotsSignatureCaption1 = "I certify that the statements made by me on this form are true.";
            PilotsSignatureCaption2 = "Pilot's signature _________________________";

            CoverPageLogoPath = string.Empty;
        }

        public abstract IEnumerable<OptionDescriptor> GetDescriptors();

        /// <summary>
        /// Fills the given options from JSON (members the JSON lacks keep their values) and returns them.
        /// </summary>
        public static ReportOptions FromJsonBase(string json, ReportOptions reportOptions)
        {
            // Replace makes Json.NET assign new objects for members such as Margin and Size
            // instead of filling the existing ones. The UnitsNet converter lets those Length
            // values be read from JSON. The method returns the same instance it was given.
            var jsonSettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
            jsonSettings.Converters.Add(new UnitsNet.Serialization.JsonNet.UnitsNetIQuantityJsonConverter());
            JsonConvert.PopulateObject(json, reportOptions, jsonSettings);
            return reportOptions;
        }

        /// <summary>
        /// Grouping by declaring class keeps each class's properties together, and Reverse flips
        /// the order of those groups as GetProperties returned them. The attribute objects are
        /// changed in place: their name, unit and variants are filled in here.
        /// </summary>
        protected IEnumerable<OptionDescriptor> GetDescriptorBase(Type type)
        {
            var descriptors = new List<OptionDescriptor>();

            foreach (var prop in type.GetProperties().GroupBy(p => p.DeclaringType).Reverse().SelectMany(g => g).ToArray())
            {
                foreach (var attr in prop.GetCustomAttributes(true))
                {
                    var desc = attr as OptionDescriptor;

                    if (desc != null)
                    {
                        desc.Name = prop.Name;
                        descriptors.Add(desc);
                    }

                    // The step and single-select adjustments below apply to each matching
                    // attribute, whether or not the OptionDescriptor check above added it to the
                    // list.
                    var stepDesc = attr as StepOptionDescriptor;

                    if (stepDesc != null)
                    {
                        // Font size and rows per page always stay in points. Every other step
                        // option takes the MeasurementUnit in effect at the time of the call, so
                        // descriptors built before the JSON is loaded can carry the wrong unit.
                        if (prop.Name == "FontSize" || prop.Name == "RowsPerPage")
                        {
                            stepDesc.MeasurementUnit = MeasurementUnit.DTPpoint;
                        }
                        else
                        {
                            stepDesc.MeasurementUnit = this.MeasurementUnit;
                        }
                    }

                    var singleSelectDesc = attr as SingleSelectOptionDescriptor;

                    if (singleSelectDesc != null)
                    {
                        var enumType = prop.PropertyType;

                        // Cast<int> needs an enum whose underlying type is int. Each variant pairs
                        // the numeric value with the member's Description text or, failing that,
                        // its name; for example, Landscape without a description becomes its value
                        // paired with "Landscape".
                        singleSelectDesc.Variants = Enum.GetValues(enumType).Cast<int>().Select(e =>
                            {
                                string name = Enum.GetName(enumType, e);

                                var attributes = (System.ComponentModel.DescriptionAttribute[])enumType.GetField(name).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

                                return new Tuple<int, string>(e, attributes.Any() ? attributes.First().Description : name);
                            }).ToArray();
                    }
                }
            }

            return descriptors;
        }

        [SingleSelectOptionDescriptor(Title = "Measurement units")]
        public MeasurementUnit MeasurementUnit { get; set; }

        [JsonProperty("PageMarginLength")]
        [StepOptionDescriptor(Title = "Page margin", MinValue = 5, MaxValue = 60, StepValue = 5, Type = ReportOptionType.Margin)]
        public Margin PageMargin { get; set; }

        [JsonProperty("PageMargin")]
        public double[] PageMarginMeasured
        {
            get
            {
                return MeasurementHelper.ToMeasured(this.PageMargin, this.MeasurementUnit);
            }
        }

        /// <summary>
        /// When swapMargin is false this returns the stored instance itself, so changing it changes
        /// PageMargin. When it is true it always returns a new Margin; for example, Left 10 and
        /// Right 30 with SwapLeftRightMargin set become Left 30 and Right 10.
        /// </summary>
        public Margin GetPageMargin(bool swapMargin)
        {
            if (!swapMargin)
            {
                return PageMargin;
            }
            else
            {
                var left = PageMargin.Left;
                var right = PageMargin.Right;
                var top = PageMargin.Top;
                var bottom = PageMargin.Bottom;

                if (SwapLeftRightMargin)
                {
                    left = PageMargin.Right;
                    right = PageMargin.Left;
                }

                if (SwapTopBottomMargin)
                {
                    top = PageMargin.Bottom;
                    bottom = PageMargin.Top;
                }

                return new Margin(left, right, top, bottom);
            }
        }

        public bool SwapLeftRightMargin { get; set; }

        public bool SwapTopBottomMargin { get; set; }

        [StepOptionDescriptor(Title = "Font size", MinValue = 4, MaxValue = 24, StepValue = 1)]
        public int FontSize { get; set; }

        [SingleSelectOptionDescriptor(Title = "Page orientation")]
        public Orientation PageOrientation { get; set; }

        [PageFormatOptionDescriptor(Title = "Page format")]
        public Format PageFormat { get; set; }

        [ToggleOptionDescriptor(Title = "Generate on", Description = "Include 'Generated on' line at bottom")]
        public bool GenerateOn { get; set; }

        [PilotsSignatureOptionDescriptor(Title = "Pilots signature", Description = "Show pilots signature panel")]
        public bool PilotsSignature { get; set; }

        public string PilotsSignatureCaption1 { get; set; }

        public string PilotsSignatureCaption2 { get; set; }

        public string SignatureName { get; set; }

        [JsonIgnore]
        public string SignaturePath { get; set; }

        public IEnumerable<Tuple<string, string>> Signatures { get; set; }

        [JsonProperty("SignatureSizeLength")]
        public Size SignatureSize
        {
            get
            {
                // Defaults to 40 × 40 points. Setting the property to null brings that default
                // back on the next read.
                if (signatureSize == null)
                {
                    signatureSize = new Size
                    {
                        Width = UnitsNet.Length.FromDtpPoints(40),
                        Height = UnitsNet.Length.FromDtpPoints(40),
                    };
                }

                return signatureSize;
            }
            set
            {
                signatureSize = value;
            }
        }

        [JsonProperty("SignatureSize")]
        public double[] SignatureSizeMeasured
        {
            get
            {
                return MeasurementHelper.ToMeasured(this.SignatureSize, this.MeasurementUnit);
            }
        }

        [JsonProperty("CustomPageSizeLength")]
        public Size CustomPageSize
        {
            get
            {
                // Defaults to 842 × 595 points, the same sides the A4 case below uses, in
                // landscape order.
                if (customPageSize == null)
                {
                    customPageSize = new Size
                    {
                        Width = UnitsNet.Length.FromDtpPoints(842),
                        Height = UnitsNet.Length.FromDtpPoints(595),
                    };
                }

                return customPageSize;
            }
            set
            {
                customPageSize = value;
            }
        }

        [JsonProperty("CustomPageSize")]
        public double[] CustomPageSizeMeasured
        {
            get
            {
                return MeasurementHelper.ToMeasured(this.CustomPageSize, this.MeasurementUnit);
            }
        }

        [JsonIgnore]
        public Size PageSize
        {
            get
            {
                // Starting from the last computed size means a format not listed below keeps that
                // size. On the very first read such a format gives 0 × 0.
                double width = pageSize?.Width.DtpPoints ?? 0;
                double height = pageSize?.Height.DtpPoints ?? 0;

                switch (PageFormat)
                {
                    case Format.Letter:
                        width = 612.5;
                        height = 791;
                        break;

                    case Format.Legal:
                        width = 612.5;
                        height = 1009;
                        break;

                    case Format.A4:
                        width = 595;
                        height = 842; // 11.69 * 72
                        break;

                    case Format.Custom:
                        width = CustomPageSize.Width.DtpPoints;
                        height = CustomPageSize.Height.DtpPoints;
                        break;
                }

                // Orientation only sorts the two sides: A4 in landscape gives 842 × 595, and a
                // custom 500 × 700 page in landscape gives 700 × 500.
                var lengthSide = Math.Max(width, height);
                var shortSide = Math.Min(width, height);

                if (PageOrientation == Orientation.Landscape)
                {
                    width = lengthSide;
                    height = shortSide;
                }
                else
                {
                    width = shortSide;
                    height = lengthSide;
                }

                pageSize = new Size
                {
                    Width = UnitsNet.Length.FromDtpPoints(width),
                    Height = UnitsNet.Length.FromDtpPoints(height),
                };

                return pageSize;
            }
        }

        [SingleSelectOptionDescriptor(Title = "Display Zero Values?")]
        public ZeroValues ZeroValues { get; set; }

        [SingleSelectOptionDescriptor(Title = "Page number")]
        public PageNumber PageNumber { get; set; }

        [SingleSelectOptionDescriptor(Title = "Page labels position")]
        public PageNumberPosition PageNumberPosition { get; set; }

        [SingleSelectOptionDescriptor(Title = "Address and contact")]
        public Contact Contact { get; set; }

        [ImageOptionDescriptor(Title = "Logo settings")]
        public string LogoName { get; set; }

        [JsonIgnore]
        public string LogoPath { get; set; }

        public IEnumerable<Tuple<string, string>> Logos { get; set; }

        [SingleSelectOptionDescriptor(Title = "Cover Page", Category = ReportOptionCategory.CoverPage)]
        public CoverPage CoverPage { get; set; }

        [JsonIgnore]
        public string CoverPageLogoPath { get; set; }

        public string Logo4Name { get; set; }

        [JsonIgnore]
        public string Logo4Path { get; set; }

        /// <summary>Paths of the stored extra-page images (settings DGACEXTRAPAGERIGHT, INDIAEXTRAPAGE); empty when none.</summary>
        [JsonIgnore]
        public string DgacExtraPageRight { get; set; }

        [JsonIgnore]
        public string IndiaExtraPage { get; set; }

        /// <summary>
        /// The getter returns null for an unknown name. The setter throws for an unknown name, and
        /// reflection also refuses to set a property with no setter, such as PageSize or the
        /// measured arrays.
        /// </summary>
        public object this[string propName]
        {
            get
            {
                var prop = this.GetType().GetProperty(propName);
                if (prop != null)
                {
                    return prop.GetValue(this, null);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                this.GetType().GetProperty(propName).SetValue(this, value);
            }
        }
    }
}
