/*
 * Arrow button that plays a sound and asks the QuestWindow to step by direction through its
 * quests.
 */
using UnityEngine;

public class QuestButton : MonoBehaviour
{
    public bool isArrow;
    public int direction;

    public int id;

    public void OnClick()
    {
        SoundManager.Instance.PlaySingle("ArrowClick");
        WindowManager.instance.GetWindow<QuestWindow>().PrevNextQuest(direction);
    }  
}
