using System.Runtime.CompilerServices;


namespace XamariniOSLauncher{
        class Program{
		
		/// <summary>
		/// NoInlining keeps this constructor a separate, callable method.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Program(){
		}
		
		/// <summary>
		/// Empty body: launching runs nothing and returns at once.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void Main (string[] args){
        }
        
  }
}
