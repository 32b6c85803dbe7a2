using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Util.Configuration;
using KeyboardBinding = Ixtarex.Engine.Keyboard.Binding;
using MouseBinding = Ixtarex.Engine.Mouse.Binding;

namespace Ixtarex.Engine.Input
{
	public class GameInputPreset
	{
		/// <summary>
		/// Kept in the order added. Several bindings may share one action name.
		/// </summary>
		private readonly List<Binding> Bindings = new List<Binding>();

		/// <summary>
		/// The keys BindKeyboardKey bound, by action name, and the callbacks registered for them.
		/// </summary>
		private readonly List<Binding> keyBindings = new List<Binding>();
		private readonly List<KeyValuePair<string, InputVar.InputEvent>> bindingCallbacks = new List<KeyValuePair<string, InputVar.InputEvent>>();

		/// <summary>
		/// The preset's name and its bindings as a presets file (YAML) gives them: actions to the
		/// keys, and to the gamepad inputs, that set them.
		/// </summary>
		public string name;
		public JsonConfigDictionary<KeyboardBindingInfo> keyboard;
		public JsonConfigDictionary<GamepadBindingInfo> gamepad;

		/// <summary>
		/// For a presets file.
		/// </summary>
		public GameInputPreset()
		{
		}

		public GameInputPreset(string presetName)
		{
			PresetName = presetName;
		}

		public string PresetName { get; private set; }
		
		public void AddBinding(string actionName, IInputSourceBinding map)
		{
			Bindings.Add(new Binding(actionName, map));
		}

		/// <summary>
		/// The signature needs at least one key, and any further keys go in the params array.
		/// </summary>
		public void AddBinding(string actionName, Keyboard.Key key, params Keyboard.Key[] keys)
		{
			Bindings.Add(new Binding(actionName, new KeyboardBinding(key, keys)));
		}

		public void AddBinding(string actionName, Mouse.InputSource mouseInput, params Mouse.InputSource[] mouseInputs)
		{
			Bindings.Add(new Binding(actionName, new MouseBinding(mouseInput, mouseInputs)));
		}

		/// <summary>
		/// The action takes the values of another action of the same input, scaled (0 holds it
		/// at rest). An action bound to itself keeps its own values.
		/// </summary>
		public void Bind(string actionName, string sourceActionName, float scale = 1.0f)
		{
			Bindings.Add(new Binding(actionName, new ActionBinding(sourceActionName, scale)));
		}

		/// <summary>
		/// The action takes the value of a device input or of a combination of inputs.
		/// </summary>
		public void Bind(string actionName, IInputSourceBinding input)
		{
			Bindings.Add(new Binding(actionName, input));
		}

		/// <summary>
		/// Whether a binding of the preset takes that device's inputs.
		/// </summary>
		public bool IsDeviceCompatible(IInputDevice device)
		{
			AddFileBindings();
			return Bindings.Exists(binding =>
				binding.InputSource is ActionBinding ||
				(binding.InputSource is Keyboard.Binding && device is Keyboard) ||
				(binding.InputSource is Mouse.Binding && device is Mouse) ||
				(binding.InputSource is Gamepad.Binding && device is Gamepad) ||
				!(binding.InputSource is Keyboard.Binding || binding.InputSource is Mouse.Binding || binding.InputSource is Gamepad.Binding));
		}

		public void BindDevice(IInputDevice device, IBindableInput bindableInput)
		{
			AddFileBindings();
			// Each binding attaches its source to the device under its action name, in the order
			// added.
			// Its index tells its values from the other sources of the action.
			for(var i = 0; i < Bindings.Count; i++)
			{
				var binding = Bindings[i];
				binding.InputSource.BindDevice(device, binding.Action, bindableInput, i);
			}
		}

		public void UnbindAll()
		{
			for (var i = 0; i < Bindings.Count; i++)
			{
				Bindings[i].InputSource.UnbindAll();
			}
		}

		/// <summary>
		/// Binds the key of the keyboard to the action, whose callbacks get its value; false (and
		/// nothing bound) when the device is no keyboard or a binding of the preset takes the key.
		/// </summary>
		public bool BindKeyboardKey(IInputDevice device, string actionName, Keyboard.Key key)
		{
			AddFileBindings();
			if (!(device is Keyboard) || Bindings.Concat(keyBindings).Any(binding => binding.InputSource is Keyboard.Binding && Array.IndexOf(((Keyboard.Binding)binding.InputSource).Keys, key) >= 0))
				return false;
			var keyBinding = new Binding(actionName, new Keyboard.Binding(key));
			keyBinding.InputSource.Bind(device, value =>
			{
				foreach (KeyValuePair<string, InputVar.InputEvent> callback in bindingCallbacks.ToArray())
					if (callback.Key == actionName)
						callback.Value(value, key);
			});
			keyBindings.Add(keyBinding);
			return true;
		}

		public void RegisterBindingCallback(string actionName, InputVar.InputEvent callback)
		{
			bindingCallbacks.Add(new KeyValuePair<string, InputVar.InputEvent>(actionName, callback));
		}

		public void DisableBindingCallback(string actionName)
		{
			bindingCallbacks.RemoveAll(callback => callback.Key == actionName);
		}

		/// <summary>
		/// Unbinds the keys BindKeyboardKey bound to the action.
		/// </summary>
		public void ClearBinding(string actionName)
		{
			keyBindings.RemoveAll(binding =>
			{
				if (binding.Action != actionName)
					return false;
				binding.InputSource.UnbindAll();
				return true;
			});
		}

		/// <summary>
		/// The bindings the presets file gave, once.
		/// </summary>
		private void AddFileBindings()
		{
			if (keyboard != null)
			{
				foreach (KeyValuePair<string, KeyboardBindingInfo> info in keyboard)
				{
					Bindings.Add(new Binding(info.Key, new Keyboard.Binding(info.Value.keys[0], info.Value.keys.GetRange(1, info.Value.keys.Count - 1).ToArray())));
				}
				keyboard = null;
			}
			if (gamepad != null)
			{
				foreach (KeyValuePair<string, GamepadBindingInfo> info in gamepad)
				{
					Bindings.Add(new Binding(info.Key, new Gamepad.Binding(info.Value.inputs.ConvertAll(Gamepad.InputSource.Parse).ToArray())));
				}
				gamepad = null;
			}
		}

		#region Binding infos

		/// <summary>
		/// What a presets file says binds an action.
		/// </summary>
		public class BindingInfo
		{
		}

		public class KeyboardBindingInfo : BindingInfo
		{
			public List<Keyboard.Key> keys;
		}

		/// <summary>
		/// Gamepad inputs by name (ButtonA, LeftStickX…).
		/// </summary>
		public class GamepadBindingInfo : BindingInfo
		{
			public List<string> inputs;
		}

		#endregion

		#region Bindings

		private class Binding
		{
			public string Action;
			public IInputSourceBinding InputSource;

			public Binding(string actionName, IInputSourceBinding deviceMap)
			{
				Action = actionName;
				InputSource = deviceMap;
			}
		}

		/// <summary>
		/// Relays another action's value to the bound action, scaled.
		/// </summary>
		private class ActionBinding : IInputSourceBinding
		{
			private readonly string sourceAction;
			private readonly float scale;
			private readonly List<KeyValuePair<InputAction, Action>> relays = new List<KeyValuePair<InputAction, Action>>();

			public ActionBinding(string sourceActionName, float scale)
			{
				sourceAction = sourceActionName;
				this.scale = scale;
			}

			/// <summary>
			/// The action takes the source action's values: a relay takes no device input.
			/// </summary>
			public void BindDevice(IInputDevice device, string actionName, IBindableInput bindableInput, int sourceId)
			{
				bindableInput.GetAction(actionName);
				if (actionName == sourceAction)
					return;
				InputAction source = bindableInput.GetAction(sourceAction);
				Action relay = () => bindableInput.AddValue(actionName, sourceId, source.Value.Value * scale);
				source.Changed += relay;
				relays.Add(new KeyValuePair<InputAction, Action>(source, relay));
			}

			/// <summary>
			/// A relay takes no device input: BindDevice relays it through the input's actions.
			/// </summary>
			public void Bind(IInputDevice device, Action<float> action)
			{
			}

			public void UnbindAll()
			{
				foreach (KeyValuePair<InputAction, Action> relay in relays)
					relay.Key.Changed -= relay.Value;
				relays.Clear();
			}
		}

		#endregion
	}
}
