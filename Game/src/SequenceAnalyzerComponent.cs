/*
 * Check is an editor-only verb that collects (object ID, service, variable or type name) pairs
 * from sequences and passes them to LoadIDsAndTypes. It keeps four sorted sets: IDs and types for
 * other objects, and IDs and types for this object's own sequences. The first pass walks the
 * sequence generators under this object and their exposed sequences. The second pass loads the
 * exposed sequence assets of every game object the asset manager lists. The sets are never
 * cleared, so the second pair of LoadIDsAndTypes calls receives the first pass's pairs again
 * together with the new ones.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;
using System.Linq;
using Connection = Ixtarex.Sequences.Connection;

namespace Game
{
    [EditorOnlyAttribute]
    internal partial class SequenceAnalyzerComponent : Ixtarex.Engine.Component, Ixtarex.Aspects.IFastAccess
    {
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Verb used to check for invalid connections ie connections either with the "type no match" or with an invalid name. The results are invalid connections in these categories:
        /// <para> They're printed here with Warning level for "type no match" and Error for invalid name.</para>
        /// </summary>
        [VerbAttribute]
        public void Check()
        {
            // for other objects' sequences
            SortedSet<Tuple<string, string>> externalGOsIDs = new SortedSet<Tuple<string, string>>();
            // Tuples are ordered item by item, and Add ignores a pair already present, so each
            // pair is kept only once.
            SortedSet<Tuple<string, string>> externalGOsTypes = new SortedSet<Tuple<string, string>>();
            // for own sequences
            SortedSet<Tuple<string, string>> ownGOsIDs = new SortedSet<Tuple<string, string>>();
            SortedSet<Tuple<string, string>> ownGOsTypes = new SortedSet<Tuple<string, string>>();
            // loop through all SequenceGeneratorComponents found in the gameObject
            foreach (SequenceGeneratorComponent sgc in this.GameObject.GetComponentsInChildren<SequenceGeneratorComponent>(true))
            {
                // Every exposed sequence is walked once for each object reference, and on each
                // walk its nodes and connections are matched against that reference r.
                foreach (GameObject.Reference r in sgc.object_refs)
                {
                    foreach (Sequence seq in sgc.exposedSequences)
                    {
                        foreach (Node node in seq.nodes)
                        {
                            List<Connection> toRemove = new List<Connection>();
                            // check version 1 : mapped to an own connection, but does not exist ( not existing in the sequence, not in any case in refs)
                            if (node.variableType == "connection")
                                if (r.UID == node.requiredReference)
                                {
                                    // CONEXION 1: variable mapped, has ID in doc and thus ownGoId
                                    String ownGOId = node.GetConnectionData().Id;
                                    // A "connection" node whose required reference equals r's UID
                                    // contributes its connection data's Id with its var. The var
                                    // is read with "as string", so a non-string var becomes null.
                                    Tuple<String, String> t = new Tuple<String, String>(ownGOId, node.var as string);
                                    if (!ownGOsIDs.Contains(t))
                                        ownGOsIDs.Add(t);
                                }

                            // Only connections whose target reference name equals r's name are
                            // recorded.
                            foreach (Connection c in node.local_connections)
                            {
                                bool alreadyCovered = false;
                                foreach (Connection c2 in toRemove)
                                    if (c2.toServiceID == c.toServiceID)
                                        alreadyCovered = true;
                                if (!alreadyCovered)
                                {
                                    // CONEXION 2: CHECK AGAINST OTHER OBJECTS' SEQUENCES
                                    if (r.Name == c.toRefName)
                                    {
                                        // A "_ctor" target pairs r's IID with the declared service
                                        // type and goes into both external sets.
                                        if (c.toServiceID == "_ctor")
                                        {
                                            Tuple<String, String> t = new Tuple<String, String>(r.IID, c.toServiceType_declared);
                                            externalGOsTypes.Add(t);
                                            if (!externalGOsIDs.Contains(t))
                                                externalGOsIDs.Add(t);
                                        }
                                        else
                                        {
                                            String extGOId = r.IID;

                                            try
                                            {
                                                // Other services pair r's IID with the declared
                                                // service ID. Local connections go to the own IDs;
                                                // others go to the external IDs and, unless they
                                                // target "player" or "self", to the external types
                                                // too. For example, a non-local "Open" call on a
                                                // reference "door" adds (door's IID, "Open") to both
                                                // external sets, while the same call on "player"
                                                // adds it to the IDs only.
                                                Tuple<String, String> t = new Tuple<String, String>(extGOId, c.toServiceID_declared);
                                                if (c.local)
                                                    ownGOsIDs.Add(t);
                                                else
                                                {
                                                    externalGOsIDs.Add(t);
                                                    if (c.toRefName != "player" && c.toRefName != "self")
                                                        externalGOsTypes.Add(t);
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                // A failure is logged with the declared service ID
                                                // and the walk goes on with the next connection.
                                                Ixtarex.Log.Error("INVALID SERVICE ID : " + c.toServiceID_declared);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The pairs from this object's own hierarchy are loaded first, with the external ones
            // flagged false and the own ones true.
            LoadIDsAndTypes(externalGOsIDs.ToList(), externalGOsTypes.ToList(), false);
            LoadIDsAndTypes(ownGOsIDs.ToList(), ownGOsTypes.ToList(), true);
            // ownee : loop now through all ORIGINAL sequences attached to the GO ( exposed sequences )
            foreach (IdentifiedReference gor in AssetManager.instance.GetRefsByType("GAMEOBJECT"))
            {
                String iid = gor.IID;
                GameObject cgo = AssetManager.instance.GetReferencedObject(gor) as GameObject;
                foreach (SequenceGeneratorComponent sgc in cgo.GetComponentsInChildren<SequenceGeneratorComponent>(true))
                {
                    foreach (SequenceRef sr in sgc.exposedSequenceRefs)
                    {
                        // Null sequence references are skipped. Each remaining reference has its
                        // asset file loaded and every sequence in it walked; the loader's out
                        // string is discarded.
                        if (sr != null)
                            foreach (Sequence seq in sr.asset.fileReference.LoadAsset(out string _).sequences)
                            {
                                foreach (Node node in seq.nodes)
                                {
                                    List<Connection> toRemove = new List<Connection>();
                                    // An "object" node counts once for each reference whose IID
                                    // matches its required IID and is not this object's UniqueID.
                                    // It adds the node's "IID" value with its var to the own IDs.
                                    if (node.variableType == "object")
                                        foreach (GameObject.Reference r in sgc.object_refs)
                                            if (r.IID == node.requiredIID && r.IID != GameObject.UniqueID)
                                            {
                                                // CONEXION 3 : variable mapped, has ID in doc and thus ownGoId
                                                String ownGOId = node.GetValue("IID", out Node.DataType dataType) as string;
                                                Tuple<String, String> t = new Tuple<String, String>(ownGOId, node.var as string);
                                                if (!ownGOsIDs.Contains(t))
                                                    ownGOsIDs.Add(t);
                                            }

                                    foreach (Connection c in node.local_connections)
                                    {
                                        bool alreadyCovered = false;
                                        foreach (Connection c2 in toRemove)
                                            if (c2.toServiceID == c.toServiceID)
                                                alreadyCovered = true;
                                        // Only local connections are taken here: a "_ctor" target
                                        // goes to the own types and own IDs, and any other service
                                        // to the own IDs.
                                        if (!alreadyCovered)
                                            if (c.local)
                                                foreach (GameObject.Reference r in sgc.object_refs)
                                                    if (r.Name == c.toRefName)
                                                    {
                                                        if (c.toServiceID == "_ctor")
                                                        {
                                                            Tuple<String, String> t = new Tuple<String, String>(r.IID, c.toServiceType_declared);
                                                            ownGOsTypes.Add(t);
                                                            if (!ownGOsIDs.Contains(t))
                                                                ownGOsIDs.Add(t);
                                                        }
                                                        else
                                                        {
                                                            String extGOId = r.IID;

                                                            try
                                                            {
                                                                Tuple<String, String> t = new Tuple<String, String>(extGOId, c.toServiceID_declared);
                                                                if (c.local)
                                                                    ownGOsIDs.Add(t);
                                                                else
                                                                {
                                                                    externalGOsIDs.Add(t);
                                                                    if (c.toRefName != "player" && c.toRefName != "self")
                                                                        externalGOsTypes.Add(t);
                                                                }
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                Ixtarex.Log.Error("INVALID SERVICE ID : " + c.toServiceID_declared);
                                                            }
                                                        }
                                                    }
                                    }
                                }
                            }
                    }
                }
            }
            // The sets now hold both passes, and they are loaded again with the same external and
            // own flags.
            LoadIDsAndTypes(externalGOsIDs.ToList(), externalGOsTypes.ToList(), false);
            LoadIDsAndTypes(ownGOsIDs.ToList(), ownGOsTypes.ToList(), true);
        }

        /// <summary>
        /// No token is mapped, so every fast-access write throws AspectException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                default:
                    throw new AspectException(token);
            }
        }
    }
}
