using System.Runtime.CompilerServices;
using System.IO;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Matchmaking
{
  /// <summary>
  /// A StreamWriter over the given stream; the constructor passes the stream to the base class and
  /// adds nothing else.
  /// </summary>
  public class MyStreamWriter : StreamWriter
  {
    public MyStreamWriter(Stream stream) : base(stream)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Push()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Pop()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteTabs()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteTabbedLine(string str)
    {
    }
  }
}
