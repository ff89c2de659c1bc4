/*
 * Holds optional settings for a Glide load that the loaders' Show methods accept. These are
 * placeholder, transform, scale type, animation type, cache strategy, memory-cache skipping and
 * whether a listener is attached.
 */
using ValnoRo.Droid.Enums;

namespace ValnoRo.Droid.Helpers
{
    public class GlideOptionalParameters
    {
        public string Placeholder { get; set; }

        public TransformEnum Transform { get; set; }

        public bool SkipMemoryCache { get; set; }

        public ScaleTypeEnum ScaleType { get; set; }

        public GlideAnim GlideAnimType { get; set; }

        public bool DoesGlideHasListener { get; set; }

        public GlideCacheStrategy GlideCacheStrategy { get; set; }
    }
}
