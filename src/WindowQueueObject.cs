/*
 * One queue entry: it pairs a window instance with its sequence id, window type, priority and
 * content parameters. The id and type are fixed at construction, while Priority stays settable.
 */
using System;
using System.Collections;

public class WindowQueueObject
{
    /// <summary>
    /// This constructor sets only the id, so Type, Window and ContentParams stay null.
    /// </summary>
    public WindowQueueObject(int id)
    {
        this.id = id;

    }

    public WindowQueueObject(int id, Type type, WindowPriority priority, Window window, Hashtable contentParams)
    {
        this.id = id;
        this.type = type;
        Priority = priority;
        this.Window = window;
        this.ContentParams = contentParams;
    }

    public bool isOpen;
    readonly int id;
    public int Id
    {
        get { return id; }
    }

    readonly Type type;
    public Type Type
    {
        get { return type; }
    }

    public WindowPriority Priority { get; set; }

    public Window Window { get; private set; }

    public Hashtable ContentParams
    {
        get;
        private set;
    }

}
