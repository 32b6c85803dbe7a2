using System;
using System.Collections.Generic;
using Ixtarex.Engine.Logging;
using Ixtarex.Util.Logging;

namespace Ixtarex.Engine.Input
{
	public class GameInputPreset
	{
		/// <summary>
		/// Kept in the order added. Several bindings may share one action name.
		/// </summary>
		private readonly List<Binding> Bindings = new List<Binding>();
		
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


		public void BindDevice(IInputDevice device, IBindableInput bindableInput)
		{
			// Each binding attaches its source to the device under its action name, in the order
			// added.
			for(var i = 0; i < Bindings.Count; i++)
			{
				var binding = Bindings[i];
				binding.InputSource.BindDevice(device, binding.Action);
			}
		}

		public void UnbindAll()
		{}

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

		#endregion
	}
}
