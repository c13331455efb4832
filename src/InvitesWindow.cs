/*
 * Declares a window type that adds nothing beyond a default constructor.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InvitesWindow : Window
{
    public InvitesWindow()
    {
    }
}
