/// <summary>
/// Declares one method that passes an implementer a single active flag.
/// </summary>
public interface ITestable {
	void Activate(bool aActive);
}
