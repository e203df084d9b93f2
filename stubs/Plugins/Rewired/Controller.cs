// Stand-in for Rewired's controllers, their maps and templates. No controller is attached here,
// so none of these is ever made.
using System.Collections.Generic;

namespace Rewired
{
    public class Controller
    {
        public int id { get; }

        public T GetTemplate<T>() where T : class
        {
            return null;
        }
    }

    public class ControllerMap
    {
        public bool enabled { get; }
        public IList<ActionElementMap> AllMaps { get; } = new List<ActionElementMap>();
    }

    public class ActionElementMap
    {
        public int actionId { get; }
    }

    public interface IGamepadTemplate
    {
        void GetElementTargets(ActionElementMap actionElementMap, IList<ControllerTemplateElementTarget> targets);
    }

    public struct ControllerTemplateElementTarget
    {
        public ControllerTemplateElement element { get; }
    }

    public class ControllerTemplateElement
    {
        public int id { get; }
    }
}
