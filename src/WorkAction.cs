/// <summary>
/// Abstract unit of work: Work returns a status code, and Release undoes what Work did.
/// </summary>
public abstract class WorkAction
{
	public abstract int Work();
	public abstract void Release();
}
