/*
 * Contract for controllers that run one parameterless initialisation step.
 */
namespace Core.SceneConfigurator
{
    public interface IController
    {
        void Init();
    }
}
