/*
 * Polls SwitchGrid every frame in a coroutine that Initialize starts, and calls showGrid only when
 * the value differs from the last one seen. showGrid itself only sets isInit on its first call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IslandGridSwitcher : MonoBehaviour
{

    public bool SwitchGrid;

    private bool isInit = false;
    private IslandMarkup islMark;
    private IslandMarkup.Grid grid;

    private bool isShown = false;

    public void Initialize(IslandMarkup.Grid grid, IslandMarkup isl_mark)
    {
        islMark = isl_mark;
        this.grid = grid;
        // Started by name, so it can also be stopped by that name.
        StartCoroutine("listenShow");
    }

    private void showGrid(bool show)
    {
        if (!isInit)
        {
            isInit = true;
        }
    }

    private IEnumerator listenShow()
    {
        while (true)
        {
            if (SwitchGrid != isShown)
            {
                isShown = SwitchGrid;
                showGrid(SwitchGrid);
            }
            yield return null;
        }
    }
}
