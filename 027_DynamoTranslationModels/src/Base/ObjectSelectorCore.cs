using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dynamo.Proxy;
using Dynamo.Translation.Base;

namespace Dynamo.Translation
{
    /// <summary>
    /// The functions that the filter and selector nodes call when the graph runs.
    /// </summary>
    public static class ObjectSelectorCore
    {
        /// <summary>
        /// The objects (of a CAD, or of a list) that meet every condition. Entry i of names,
        /// operators and values is condition i; with no conditions every object is kept.
        /// </summary>
        public static IList<ImportedObject> FilterByConditions(object objects, IList<int> names, IList<int> operators, IList<string> values)
        {
            if (names.Count != operators.Count || names.Count != values.Count)
            {
                throw new ArgumentException("The condition lists differ in length.");
            }

            List<Condition> conditions = Enumerable.Range(0, names.Count)
                .Select(i => new Condition((PropertyName)names[i], (ComparisonOperator)operators[i], values[i])).ToList();

            return ObjectsOf(objects).Where(o => conditions.All(c => c.Matches(o))).ToList();
        }

        /// <summary>
        /// The objects whose ids are selected, in the order of the objects.
        /// </summary>
        public static IList<ImportedObject> SelectByIds(object objects, IList<string> ids)
        {
            return ObjectsOf(objects).Where(o => ids.Contains(o.Id)).ToList();
        }

        private static IEnumerable<ImportedObject> ObjectsOf(object objects)
        {
            if (objects is CAD cad)
            {
                return cad.GetObjects(false);
            }
            return (objects as IEnumerable)?.OfType<ImportedObject>() ?? Enumerable.Empty<ImportedObject>();
        }
    }
}
