/// <summary>
/// Controllers.Awake calls Initialize on each non-null scene controller through this interface.
/// </summary>
public interface IController
{
	void Initialize();
}
