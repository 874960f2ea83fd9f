/*
 * Wraps an element id that is either a long number or a string and keeps the two kinds apart:
 * equality and hashing both depend on which constructor was used.
 */
using System;

namespace Autodesk.ExtractorUtility
{
    public class ElementIdOrUniqueId
    {
        public ElementIdOrUniqueId(long id)
        {
            Id = id; 
        }

        public ElementIdOrUniqueId(string id)
        {
            Id = id;
        }

        public object Id { get; private set; }

        public override string ToString()
        {
            return $@"{Id}";
        }

        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
            {
                return false;
            }

            if (Id is string)
            {
                return object.Equals(this.Id, (obj as ElementIdOrUniqueId).Id);
            }

            // A long id equals only another long id, so ids built from 5 and from "5" differ. The
            // hash adds a string: or Int64: prefix to match.
            return (obj as ElementIdOrUniqueId).Id is long && (long)this.Id == (long)(obj as ElementIdOrUniqueId).Id;
        }

        public override int GetHashCode()
        {
            if (Id is string)
                return $@"string:{Id}".GetHashCode();

            return $@"Int64:{Id}".GetHashCode();
        }
    }
}
