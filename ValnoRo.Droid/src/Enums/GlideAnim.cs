/*
 * Two-member option that names whether animation is skipped or applied.
 */
namespace ValnoRo.Droid.Enums
{
	public enum GlideAnim
	{
		DontAnimate,
		Animate
	}
}
