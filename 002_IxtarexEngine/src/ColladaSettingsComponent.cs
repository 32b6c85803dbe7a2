using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
  [Component("Graphics", true)]
  public class ColladaSettingsComponent : Component, IFastAccess
  {
    List<ColladaTemplateRule> templateRules;

    public List<ColladaTemplateRule> TemplateRules{set{templateRules = value;}}



    /// <summary>
    /// Non-geometry nodes return at once, so their children are never visited.
    /// </summary>
    public void ProcessNode(TObject obj, ColladaDatabaseNode node)
    {
      TProperty tagProp;

      if (node.type != ColladaDatabaseNode.Type.Geometry) return;

      var collNode = (ColladaDatabaseNode.GeometryNode)node;

      // The first rule whose patterns match and whose template extension has a registered plugin
      // wins. Rules with unknown extensions are skipped.
      foreach (var rule in templateRules)
      {
        if (!rule.IsMatch(collNode.name, collNode.type)) 
          continue;

        PluginInformation pi;
        if (PluginInformation.PluginsByExtension.TryGetValue(Path.GetExtension(rule.templateFileName), out pi))
        {
          pi.ProcessingFunction(templatePath+"\\"+rule.templateFileName, obj);
          tagProp = obj.GetProperty(D.Property.TAGS);
          // An existing TAGS property is cleared rather than added to, so one template's tags
          // replace the previous ones.
          if (tagProp == null)
            obj.AddProperty(D.Property.TAGS, -1, D.Object.Name, 0, true).Set(new TObject(D.Object.Name, "Collada tags"));
          else
            tagProp.Clear();

          TObjectWrapper tags = new TObjectWrapper(obj.GetProperty(D.Property.TAGS).GetObjectRef("Value"));
          tags.AddPair_Source(D.Property.NDAG_NODENAME, D.Property.NDAG_NODENAME);
          tags.AddPair_Bool(D.Property.NDAG_AUTOSIZE, false);
          tags.AddPair_Source(D.Property.GENC_ORIGIN_NODE, D.Property.NDAG_NODENAME);
          tags.AddPair_Source(D.Property.GENC_ORIGIN_GEOMETRY, D.Property.FILENAME);

          break;
        }
      }
      
      // Children are applied to the same obj, so a matching child geometry overwrites the tags set
      // by its parent.
      foreach (ColladaDatabaseNode child in node.children)
        ProcessNode(obj, child);
    }

    static Dictionary<FastTokenKey,int> __FastAccessMap=new Dictionary<FastTokenKey,int>();
    void IFastAccess.SetFastValue(int token,int level,object value)
    {
      if((level>_SerializableLevel))
      {
        __FastAccessMap[new FastTokenKey(token,level)]=0;return;
      }


    }
  };


  public class ColladaTemplateRule
  {
    public string NamePattern{set{Ixtarex.Logs.Logger.NotImplemented();}}
    [Ixtarex.Util.FileName("All", "*.tx")]
    public string TemplateFileName{set{templateFileName = value; } }

    internal string templateFileName; //!< template filename to use
    string namePattern; //!< collada geometry name pattern to use the specified template
    Regex nameRegEx; //!< node name regex converted from pattern
    Regex typeRegEx; //!< node name type converted from pattern

    internal bool IsMatch(string name, ColladaDatabaseNode.Type type)
    {
      // A null regex matches anything, so a rule with no patterns matches every geometry node.
      return (nameRegEx == null || nameRegEx.IsMatch(name)) && (typeRegEx == null || typeRegEx.IsMatch(type.ToString()));
    }
  };
}
