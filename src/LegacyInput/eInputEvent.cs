namespace RR_SnowboardGame.LegacyInput
{
	/// <summary>One input event, handed by ref from handler to handler; a handler that uses it marks it dirty.</summary>
	public struct eInputEvent
	{
		public bool isDirty;
	}
}
