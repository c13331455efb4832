/*
 * Event arguments carrying the id of the button that closed a window.
 */
using System;

public class SimpleArgs : EventArgs
{
	public enum button
	{
        OK = 0,
        CANCEL = 1,
		HOLD = 2,
        SHOP = 3
	};

	public SimpleArgs(){}

    public button buttonID { get; set; }
}
