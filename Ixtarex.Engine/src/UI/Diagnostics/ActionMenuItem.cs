/*
 * Turns a static method into a debug menu entry: the constructor works out one argument per
 * parameter once, and each button made by CreateControl calls the method with those arguments when
 * tapped. An argument comes from a choices property named by the parameter's DebugMethodParam,
 * else from the parameter's default. A method marked DebugMethodChangedData also raises
 * DataChanged on the ReflectionDebugMenuData instance that was current when the item was built,
 * after each call.
 */
using System;
using System.Reflection;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Diagnostics
{
    public class ActionMenuItem : MenuItem
    {
        private MethodInfo methodInfo;
        private DebugMethodParamAttribute[] parameterAttributes;
        /// <summary>
        /// Per parameter, the text of each choice and the choices themselves, in the same order;
        /// both stay null for a parameter without a non-empty choices array.
        /// </summary>
        private Array[] parameterLabels;
        private Array[] parameterValues;
        /// <summary>
        /// The arguments each Invoke passes; they are built once, so every tap repeats the same
        /// call.
        /// </summary>
        private object[] parameters;
        private DebugMenuData.DataChangedDelegate dataChangedDelegate;

        public ActionMenuItem(MethodInfo methodInfo, string category)
            : base(methodInfo, category)
        {
            this.methodInfo = methodInfo;
            if (methodInfo.GetCustomAttribute<DebugMethodChangedDataAttribute>() != null)
            {
                // The delegate is bound now to the instance current at this moment, not looked up
                // again at each call.
                dataChangedDelegate = ReflectionDebugMenuData.Instance.OnDataChanged;
            }
            DefaultParams();
        }

        /// <summary>
        /// A button that calls the method.
        /// </summary>
        public override Control CreateControl()
        {
            Button container = new Button();
            container.Label = Label;
            container.TouchTap += Container_TouchTap;
            container.RemovedFromStage += Container_RemovedFromStage;
            return container;
        }

        /// <summary>
        /// Private helper that sets up the parameter defaults: the first of the choices that the
        /// parameter's DebugMethodParam names (a static property of the method's type giving an
        /// array), else the parameter's default.
        /// </summary>
        private void DefaultParams()
        {
            ParameterInfo[] parameterInfos = methodInfo.GetParameters();
            parameterAttributes = new DebugMethodParamAttribute[parameterInfos.Length];
            parameterLabels = new Array[parameterInfos.Length];
            parameterValues = new Array[parameterInfos.Length];
            parameters = new object[parameterInfos.Length];
            for (int i = 0; i < parameterInfos.Length; i++)
            {
                ParameterInfo parameter = parameterInfos[i];
                parameterAttributes[i] = parameter.GetCustomAttribute<DebugMethodParamAttribute>();
                // The choices property is looked up as a static member of the method's declaring
                // type, public or not; a name that matches no property gives null here and falls
                // through to the defaults below.
                PropertyInfo choices = parameterAttributes[i] == null ? null : methodInfo.DeclaringType.GetProperty(parameterAttributes[i].ChoicesPropertySource, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);
                // A property value that is not an array also gives null, as does an empty one by
                // the check below.
                Array values = choices == null ? null : choices.GetValue(null) as Array;
                if (values != null && values.Length > 0)
                {
                    parameterValues[i] = values;
                    string[] labels = new string[values.Length];
                    for (int j = 0; j < values.Length; j++)
                    {
                        // Labels are the values' string forms: a choices property returning int[]
                        // { 5, 10 } gives the labels "5" and "10" and a first argument of 5.
                        labels[j] = Convert.ToString(values.GetValue(j));
                    }
                    parameterLabels[i] = labels;
                    parameters[i] = values.GetValue(0);
                }
                else if (parameter.HasDefaultValue)
                {
                    parameters[i] = parameter.DefaultValue;
                }
                else if (parameter.ParameterType.IsValueType)
                {
                    // A value-type parameter with no default gets its zero value; a reference-type
                    // one keeps null.
                    parameters[i] = Activator.CreateInstance(parameter.ParameterType);
                }
            }
        }

        /// <summary>
        /// Calls the method with its parameters; one marked DebugMethodChangedData changes the
        /// menu's data.
        /// </summary>
        public void Invoke()
        {
            // The null target means only static methods can be called; an exception thrown by the
            // method propagates before the data-changed delegate runs.
            methodInfo.Invoke(null, parameters);
            dataChangedDelegate?.Invoke();
        }

        void ListView_IndexChanged(object sender, ListViewIndexEventArgs e)
        {
        }

        void ListView_ItemData(object sender, ListViewItemEventArgs e)
        {
        }

        private void ItemDistance(DisplayObject displayItem, float distance)
        {
        }

        void Container_TouchTap(object sender, TouchEventArgs touchEvent)
        {
            Invoke();
        }

        void Container_RemovedFromStage(object sender, EventArgs e)
        {
            Button container = (Button)sender;
            // Both handlers come off when the button leaves the stage, so a removed button no
            // longer calls into this item; each CreateControl call makes a fresh button with its
            // own handlers.
            container.TouchTap -= Container_TouchTap;
            container.RemovedFromStage -= Container_RemovedFromStage;
        }
    }
}
