/*
 * Two-member choice between no transformation and a circle transformation.
 */
namespace ValnoRo.Droid.Enums
{
	public enum TransformEnum
	{
		NoTransformation,
		CircleTransformation
	}
}
