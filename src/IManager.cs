/// <summary>
/// Setup hook for a manager, with a single parameterless Initialize.
/// </summary>
public interface IManager
{
	void Initialize();
}
