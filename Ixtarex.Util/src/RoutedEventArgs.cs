/*
 * Carries the state a routed raise shares with its handlers: the node the raise started from, and
 * a flag a handler sets to stop bubbling. Newtonsoft's JsonIgnore leaves both out of JSON.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Util
{
    public class RoutedEventArgs : EventArgs
    {
        private IRoutedEventNode source;
        private bool handled;

        /// <summary>
        /// A single shared instance. A raise that uses it stores its Source here, so it keeps the
        /// source of the last raise.
        /// </summary>
        [JsonIgnore]
        public static RoutedEventArgs Empty { [MethodImpl(MethodImplOptions.NoInlining)] get; } = new RoutedEventArgs();

        [JsonIgnore]
        public IRoutedEventNode Source
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return source;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                source = value;
            }
        }
        [JsonIgnore]
        public bool Handled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return handled;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                handled = value;
            }
        }
    }
}
