/// <summary>
/// Declares one method that passes an implementer a single paused flag.
/// </summary>
public interface IPauseable {
	void Pause(bool aPaused);
}
