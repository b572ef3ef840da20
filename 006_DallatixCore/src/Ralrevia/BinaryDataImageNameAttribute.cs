using System;

namespace Dallatix.Core.Ralrevia {
    //
    // Marks that property belongs to binary-data field in the database (given present property type is blob).
    // 
    [AttributeUsage(System.AttributeTargets.Property)]
    public sealed class BinaryDataImageNameAttribute : Attribute {

        private readonly string mImageName;

        public BinaryDataImageNameAttribute(string pImageName) {
            // Null becomes an empty string and surrounding whitespace is trimmed, so ImageName is
            // never null.
            this.mImageName = (pImageName ?? string.Empty).Trim();
        }

        public string ImageName {
            get {
                return this.mImageName;
            }
        }
    }
}
