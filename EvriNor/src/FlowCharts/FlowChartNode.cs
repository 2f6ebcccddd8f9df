/*
 * Base for every flowchart node, carrying the node ID, container membership, outgoing links, a
 * tree of conditions and three lists of script calls. Subclasses supply the node type and the
 * container and text-editing flags. Cloning copies the object and then rebuilds each list and the
 * condition tree, so the copy shares none of them with the source. Lookup helpers report a link's
 * position, whether a named script or conditional is used, and which condition block in a clone
 * matches one in the original.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using VisualHint.SmartPropertyGrid;

namespace EvriNor.FlowCharts
{
    public abstract class FlowChartNode : ICloneable
    {
        public const int INVALID_NODE_ID = -1;

        [Description("Unique identifier associated with the node."), DisplayName("Node ID"), SortedPropertyAttribute(1), ReadOnly(true)]
        public int NodeID
        {
            get;
            set;
        }

        [SortedPropertyAttribute(500), DisplayName("Comments"), Category("Comments")]
        [Description("Developer notes.")]
        public string Comments
        {
            get;
            set;
        }

        [Category("Data"), DisplayName("Package ID"), ReadOnly(true)]
        public uint PackageID
        {
            get;
            set;
        }

        [XmlIgnore, Browsable(false)]
        public abstract bool IsContainerNode
        {
            get;
        }

        /// <summary>
        /// A ContainerNodeID of -1 (INVALID_NODE_ID) means the node belongs to no container.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public bool IsInContainer
        {
            get { return ContainerNodeID != INVALID_NODE_ID; }
        }

        [Browsable(false)]
        public int ContainerNodeID
        {
            get;
            set;
        }
        
        [Browsable(false), XmlIgnore]
        public virtual bool HasScripts
        {
            get
            {
                // True when any of the three script lists has at least one entry; all three lists
                // must be non-null.
                return (OnEnterScripts.Count + OnExitScripts.Count + OnUpdateScripts.Count) > 0;
            }
        }

        [Browsable(false)]
        public abstract bool CanEditText
        {
            get;
        }

        [Browsable(false)]
        public List<FlowChartLink> Links
        {
            get;
            set;
        }


       /// <summary>
       /// Node ID 0 marks the root. The constructor also starts NodeID at 0, so a new node counts
       /// as the root until it is given another ID.
       /// </summary>
       [XmlIgnore, Browsable(false)]
       public bool IsRootNode
       {
           get { return NodeID == 0; }
       }

        [XmlIgnore, Browsable(false)]
        public virtual bool IsRootNodeWithoutText
        {
            get { return IsRootNode; }
        }

        [XmlIgnore, Browsable(false)]
        public bool NeverSaved
        {
            get;
            set;
        }

        public ClassExtender ClassExtender
        {
            get;
            set;
        }

        [Browsable(false)]
        public ConditionalExpression Conditionals
        {
            get;
            set;
        }

        [Browsable(false)]
        public List<ScriptCall> OnEnterScripts
        {
            get;
            set;
        }

        [Browsable(false)]
        public List<ScriptCall> OnExitScripts
        {
            get;
            set;
        }

        [Browsable(false)]
        public List<ScriptCall> OnUpdateScripts
        {
            get;
            set;
        }

        [XmlIgnore, Browsable(false)]
        public abstract FlowChartNodeType NodeType
        {
            get;
        }
        
        /// <summary>
        /// Every list and the condition tree start empty rather than null, which HasScripts,
        /// HasScript and HasConditional rely on. ClassExtender stays null until a subclass calls
        /// InitClassExtender.
        /// </summary>
        public FlowChartNode()
        {
            NodeID = 0;
            PackageID = 1;
            ContainerNodeID = INVALID_NODE_ID;
            Comments = string.Empty;
            Links = new List<FlowChartLink>();
            Conditionals = new ConditionalExpression();

            OnEnterScripts = new List<ScriptCall>();
            OnExitScripts = new List<ScriptCall>();
            OnUpdateScripts = new List<ScriptCall>();
            
            NeverSaved = false;
        }

        /// <summary>
        /// Subclass constructors call this so the extender is bound to the node. ClearSourceObject
        /// and SetSourceObject need it to be set first.
        /// </summary>
        protected void InitClassExtender()
        {
            ClassExtender = new ClassExtender();
            ClassExtender.SetSourceObject(this);
        }

        /// <summary>
        /// MemberwiseClone alone leaves the copy sharing lists and conditions with the source, so
        /// CloneLists then runs on the copy with the source as its argument.
        /// </summary>
        public virtual object Clone()
        {
            FlowChartNode node = MemberwiseClone() as FlowChartNode;
            node.CloneLists(this);

            return node;
        }
             
        /// <summary>
        /// Runs on the copy. It replaces each shared reference with a new list holding clones of
        /// the source's links and scripts in their original order, clones the condition tree, and
        /// gives the copy its own extender bound to itself.
        /// </summary>
        public virtual void CloneLists(FlowChartNode node)
        {
            Links = new List<FlowChartLink>();
            OnEnterScripts = new List<ScriptCall>();
            OnExitScripts = new List<ScriptCall>();
            OnUpdateScripts = new List<ScriptCall>();
            Conditionals = node.Conditionals.Clone() as ConditionalExpression;

            ClassExtender = new ClassExtender();
            ClassExtender.SetSourceObject(this);

            node.Links.ForEach(delegate(FlowChartLink link)
            {
                Links.Add(link.Clone() as FlowChartLink);
            });

            node.OnEnterScripts.ForEach(delegate(ScriptCall script)
            {
                OnEnterScripts.Add(script.Clone() as ScriptCall);
            });

            node.OnExitScripts.ForEach(delegate(ScriptCall script)
            {
                OnExitScripts.Add(script.Clone() as ScriptCall);
            });

            node.OnUpdateScripts.ForEach(delegate(ScriptCall script)
            {
                OnUpdateScripts.Add(script.Clone() as ScriptCall);
            });
        }

        /// <summary>
        /// A base node contains nothing; BankNode overrides this to test membership.
        /// </summary>
        public virtual bool Contains(int nodeID)
        {
            return false;
        }

        public void ClearSourceObject()
        {
            ClassExtender.ClearSourceObject();
        }

        public void SetSourceObject()
        {
            ClassExtender.SetSourceObject(this);
        }

        public virtual List<int> GetStringIDs()
        {
            return new List<int> {NodeID};
        }

        public virtual Guid GetSpeakerGuid()
        {
            return Guid.Empty;
        }

        public virtual Guid GetListenerGuid()
        {
            return Guid.Empty;
        }

        /// <summary>
        /// Returns the link's zero-based position in Links, which serves as its priority. For
        /// example, with links [a, b, c], b gives 1, while null or a link not in the list gives -1.
        /// </summary>
        public int GetLinkPriority(FlowChartLink link)
        {
            if (link == null)
            {
                return -1;
            }

            if (!Links.Contains(link))
            {
                return -1;
            }

            int count = 0;
            foreach (FlowChartLink curLink in Links)
            {
                if (link == curLink)
                {
                    return count;
                }

                count++;
            }

            return -1;
        }

        /// <summary>
        /// Searches the enter, exit and update scripts in that order for a call whose FullName
        /// equals the name under a case-sensitive, culture-sensitive string.Compare, and stops at
        /// the first hit.
        /// </summary>
        public bool HasScript(string script)
        {
            foreach (ScriptCall call in OnEnterScripts)
            {
                if (string.Compare(call.Data.FullName, script) == 0)
                {
                    return true;
                }
            }

            foreach (ScriptCall call in OnExitScripts)
            {
                if (string.Compare(call.Data.FullName, script) == 0)
                {
                    return true;
                }
            }

            foreach (ScriptCall call in OnUpdateScripts)
            {
                if (string.Compare(call.Data.FullName, script) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Each top-level component answers for itself, and nested expressions pass the question
        /// down to their own children.
        /// </summary>
        public bool HasConditional(string conditional)
        {
            foreach (ExpressionComponent component in Conditionals.Components)
            {
                if (component.HasConditional(conditional))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// When cloning a flowchart node, expression components won't be the same.
        /// This function returns the matching ConditionalExpression block when given the target
        /// </summary>
        public ConditionalExpression FindMatchingExpression(ConditionalExpression targetExpression, FlowChartNode modifiedData)
        {
            // The root block maps straight to the other node's root block; any other block is
            // found by descending the tree.
            if (Conditionals == targetExpression)
            {
                return modifiedData.Conditionals;
            }
            return FindMatchingExpression(targetExpression, Conditionals, modifiedData.Conditionals);
        }

        /// <summary>
        /// Walks the original tree and the other tree side by side by index, so both must have the
        /// same shape, as ConditionalExpression.Clone keeps component order. The target is matched
        /// with ==, only nested ConditionalExpression entries are examined, and null is returned
        /// when the target is not found.
        /// </summary>
        private ConditionalExpression FindMatchingExpression(ConditionalExpression targetExpression, ConditionalExpression parentExpression, ConditionalExpression modifiedExpression)
        {
            for (int i = 0; i < parentExpression.Components.Count; i++)
            {
                ConditionalExpression expr = parentExpression.Components[i] as ConditionalExpression;
                if (expr != null)
                {
                    if (expr == targetExpression)
                    {
                        return modifiedExpression.Components[i] as ConditionalExpression;
                    }

                    ConditionalExpression foundExpr = FindMatchingExpression(targetExpression, expr, modifiedExpression.Components[i] as ConditionalExpression);
                    if (foundExpr != null)
                    {
                        return foundExpr;
                    }
                }
            }
            return null;
        }
    }
}
