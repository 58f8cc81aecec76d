namespace PritaDex
{
	/// <summary>
	/// Content that activation unlocks. Numbered from 0: ActivationStore indexes by the value, names
	/// its files after it, and the server gets the value plus one.
	/// </summary>
	public enum LockedContent
	{
		HuaCe,
		CheShen,
		JiMu
	}
}
