/// <summary>
/// The state of one WebRequestPost request: finish turns true once the answer, or "ERROR", is in
/// resultString.
/// </summary>
public class WebRequestResult
{
	public readonly int id;
	public volatile bool finish;
	public string resultString = string.Empty;

	public WebRequestResult(int id)
	{
		this.id = id;
	}
}
