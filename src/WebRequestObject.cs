using System.Net;
using System.Text;

/// <summary>
/// Carried through the asynchronous calls of one post: the request, the form body to write, and
/// where its answer goes.
/// </summary>
public class WebRequestObject
{
	public HttpWebRequest workSocket;
	public StringBuilder PostData = new StringBuilder();
	public WebRequestResult result;
	public MainThread.Function callback;
}
