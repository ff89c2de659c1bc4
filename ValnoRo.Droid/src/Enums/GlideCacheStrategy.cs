namespace ValnoRo.Droid.Enums
{
	/// <summary>
	/// Glide disk caching choice; the existing per-member comments only repeat names.
	/// </summary>
	public enum GlideCacheStrategy
	{
		// All
		All,
		// None
		None,
		// Result
		Result,
		// Source
		Source
	}
}
