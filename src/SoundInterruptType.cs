/// <summary>
/// What playing a sound effect does when the same clip is already playing.
/// </summary>
public enum SoundInterruptType
{
	DontCare,
	DontInterrupt,
	Interrupt,
	DontInterruptButInterruptOthers
}
