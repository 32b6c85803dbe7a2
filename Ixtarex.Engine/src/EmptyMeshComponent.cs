/*
 * A mesh component with no settings of its own. Fast-access values for levels above 3 are only
 * recorded in the class's static map, and all other levels go to MeshComponent's setter.
 */
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
  [Component("Graphics/Empty Mesh", false)]
  public class EmptyMeshComponent : MeshComponent, IFastAccess
  {
    static Dictionary<FastTokenKey,int> __FastAccessMap=new Dictionary<FastTokenKey,int>();
    const int _SerializableLevel=3;
    void IFastAccess.SetFastValue(int token,int level,object value)
    {
      if((level>_SerializableLevel))
      {
        __FastAccessMap[new FastTokenKey(token,level)]=0;return;
      }

        base.SetFastValue(token,level,value);return;

    }
  };
}
