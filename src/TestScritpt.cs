using UnityEngine;

public class TestScritpt : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Logs the first sid of collection 982 at start, as an error so it stands out in the
        // console.
        Debug.LogError(CollectionManager.instance.GetCollectionSid(982)[0]);
    }
}
