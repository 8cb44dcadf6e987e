// Stand-in for the Unity Input System package: PlayerInput and the action maps it reads from an
// .inputactions file. Keys are named by the character a player types: a to z, ';', space, esc.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public class InputActionMap
    {
        /// <summary>Action name by binding path, such as "&lt;Keyboard&gt;/a".</summary>
        public readonly Dictionary<string, string> bindings = new();

        public string name { get; set; }

        public override string ToString() => name;
    }

    public class InputActionAsset
    {
        public readonly List<InputActionMap> actionMaps = new();

        public static InputActionAsset FromJson(string json)
        {
            var asset = new InputActionAsset();
            foreach (var map in JsonDocument.Parse(json).RootElement.GetProperty("maps").EnumerateArray())
            {
                var actionMap = new InputActionMap { name = map.GetProperty("name").GetString() };
                foreach (var binding in map.GetProperty("bindings").EnumerateArray())
                    actionMap.bindings[binding.GetProperty("path").GetString()] = binding.GetProperty("action").GetString();
                asset.actionMaps.Add(actionMap);
            }
            return asset;
        }
    }

    /// <summary>Sends On&lt;Action&gt; to the components on its own GameObject for each pressed key that the current map binds.</summary>
    public class PlayerInput : Behaviour
    {
        public InputActionAsset actions { get; set; }
        public InputActionMap currentActionMap { get; private set; }

        public void SwitchCurrentActionMap(string mapNameOrId)
            => currentActionMap = actions.actionMaps.FirstOrDefault(m => m.name == mapNameOrId)
                ?? throw new System.ArgumentException("No action map " + mapNameOrId);

        internal void Dispatch(IEnumerable<string> keys)
        {
            if (currentActionMap == null)
                return;
            foreach (var key in keys)
                if (currentActionMap.bindings.TryGetValue("<Keyboard>/" + (key == ";" ? "semicolon" : key), out var action))
                    foreach (var target in gameObject.components.OfType<MonoBehaviour>().ToList())
                        EngineLoop.Send(target, "On" + action);
        }
    }
}
