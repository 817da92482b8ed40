// Stand-in for Rewired's Rewired.Controller: a controller the player can use, its kind and the name
// that Rewired gives its device ("Sony DualSense", ...).
namespace Rewired
{
    public class Controller
    {
        internal Controller(ControllerType type, string name)
        {
            this.type = type;
            this.name = name;
        }

        public ControllerType type { get; }

        public string name { get; }
    }
}
