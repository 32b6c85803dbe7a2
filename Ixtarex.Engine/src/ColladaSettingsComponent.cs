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

    public List<ColladaTemplateRule> TemplateRules{get{return templateRules;} set{templateRules = value;}}



    /// <summary>
    /// Non-geometry nodes return at once, so their children are never visited.
    /// </summary>
    public void ProcessNode(TObject obj, ColladaDatabaseNode node)
    {
      if (node.type != ColladaDatabaseNode.Type.Geometry) return;

      var collNode = (ColladaDatabaseNode.GeometryNode)node;

      // The first rule whose patterns match and whose template file is found in the data paths
      // wins: its template is merged into the object. Rules with missing files are skipped.
      foreach (var rule in templateRules)
      {
        if (!rule.IsMatch(collNode.name, collNode.type)) 
          continue;

        string file = GameApplication.FindDataFile(rule.templateFileName);
        if (file != null)
        {
          using (Stream stream = TemplateReader.FileOpenRead(file))
            obj.MergeWith(World.ReadTemplate(stream, file));

          break;
        }
      }
      
      // Children are applied to the same obj, so a matching child geometry adds what its
      // parent's template left out.
      foreach (ColladaDatabaseNode child in node.Children)
        ProcessNode(obj, child);
    }

    static Dictionary<FastTokenKey,int> __FastAccessMap=new Dictionary<FastTokenKey,int>();
    const int _SerializableLevel=1;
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
    /// <summary>
    /// A node name pattern: * stands for any characters, ? for one; the whole name must match.
    /// </summary>
    public string NamePattern
    {
      get { return namePattern; }
      set
      {
        namePattern = value;
        nameRegEx = string.IsNullOrEmpty(value) ? null
          : new Regex("^" + Regex.Escape(value).Replace("\\*", ".*").Replace("\\?", ".") + "$");
      }
    }
    [Ixtarex.Util.FileName("All", "*.tx")]
    public string TemplateFileName{get{return templateFileName;} set{templateFileName = value; } }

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
