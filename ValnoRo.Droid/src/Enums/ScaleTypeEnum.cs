/*
 * Two-member choice between center-crop and fit-center scaling.
 */
namespace ValnoRo.Droid.Enums
{
	public enum ScaleTypeEnum
	{
		CenterCrop,
		FitCenter
	}
}
