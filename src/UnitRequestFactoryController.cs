/*
 * Chooses the action factory for a controller name, with "Floors" mapped to FloorsFactoryActions.
 * It also defines DefaultControllerData, the controller and action name pair that the request
 * handler and factories cast IControllerData to.
 */
using UnityEngine;
using Networking.Factorys;

public class DefaultControllerData : Networking.Data.IControllerData
{
    public string ControllerName { get; set; }
    public string ActionName { get; set; }

    /// <summary>
    /// Produces a tab-separated pair, e.g. "ControllerName:Floors\tActionName:mkick", used in log
    /// output.
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("ControllerName:" + ControllerName);
        sb.Append("\tActionName:" + ActionName);
        return sb.ToString();
    }
}

public class UnitRequestFactoryController : IFactoryController 
{
    public IFactoryAction CreateController(string controllerName)
    {
        switch (controllerName)
        {
            case "Floors":
                return new FloorsFactoryActions();
        }

        // Unknown names, including differently cased ones, log a warning and return null.
        Debug.LogWarning("Missing Controller Implementaion with:" + controllerName);
        return null;

    }
}
