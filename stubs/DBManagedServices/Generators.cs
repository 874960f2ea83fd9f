// Stand-in for the host's DBManagedServices library: the type selector's preview-image and
// description generators of a document (one per native document).
using System.Collections.Generic;

namespace DBManagedServices
{
    public class PreviewImageGenerator
    {
        private static readonly Dictionary<long, PreviewImageGenerator> s_generators = new Dictionary<long, PreviewImageGenerator>();

        private PreviewImageGenerator(nint document) { Document = document; }

        public nint Document { get; }

        public static PreviewImageGenerator getImageGenerator(nint document)
        {
            if (!s_generators.TryGetValue(document, out PreviewImageGenerator generator))
                s_generators[document] = generator = new PreviewImageGenerator(document);
            return generator;
        }
    }

    public class DescriptionGenerator
    {
        private static readonly Dictionary<long, DescriptionGenerator> s_generators = new Dictionary<long, DescriptionGenerator>();

        private DescriptionGenerator(nint document) { Document = document; }

        public nint Document { get; }

        public static DescriptionGenerator getDescriptionGenerator(nint document)
        {
            if (!s_generators.TryGetValue(document, out DescriptionGenerator generator))
                s_generators[document] = generator = new DescriptionGenerator(document);
            return generator;
        }
    }
}
