/*
 * Polls a WebRequestResult every WebRequestPost.WAIT seconds until its finish flag is set, then
 * raises CoroEventComplete with it and removes itself.
 */
using System.Collections;
using UnityEngine;

public class CoroWaiting : MonoBehaviour
{
    #region Events
    public delegate void CoroutineComplete(WebRequestResult result);
    public event CoroutineComplete CoroEventComplete;
    #endregion

    /// <summary>
    /// Ожидание завершения запроса
    /// </summary>
    /// <param name="res">Результат запроса</param>
    /// <returns></returns>
    public IEnumerator TrySentDataWebRequestCoro(WebRequestResult res)
    {
        while (!res.finish)
            yield return new WaitForSeconds(WebRequestPost.WAIT);

        OnCoroEventComplete(res);
    }

    protected virtual void OnCoroEventComplete(WebRequestResult result)
    {
        CoroutineComplete handler = CoroEventComplete;
        if (handler != null) handler(result);
        // Only this component is destroyed; the GameObject that hosts it stays in the scene.
        Destroy(this);
    }
}
