/*
 * Base for conversation nodes that carry spoken text, adding play, persistence, voice-over and
 * display settings plus four lists of class guids for speakers and listeners. The attributes drive
 * the property grid: Browsable(false) hides a member, Category groups it, and SortedProperty gives
 * its place in the order. Clone copies the node shallowly and then gives the copy its own guid
 * lists through CloneLists, so editing a clone's class lists leaves the source unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using VisualHint.SmartPropertyGrid;

namespace EvriNor.FlowCharts.Conversations
{
    public abstract class DialogueNode : FlowChartNode, ICloneable
    {

        #region Constructor
        public DialogueNode() : base()
        {
            IsQuestionNode      	= false;
            IsTempText          	= false;
            Persistence               = PersistenceType.None;
            NotSkippable        	= false;
            NoPlayRandomWeight      = 0;
            PlayType                = PlayType.Normal;
            DisplayType             = DisplayType.Conversation;
            VOFilename              = string.Empty;
            VoiceType               = string.Empty;

            // The four lists start empty rather than null, so code can add to them without a null
            // check.
            ExcludedSpeakerClasses = new List<Guid>();
            ExcludedListenerClasses = new List<Guid>();
            IncludedSpeakerClasses = new List<Guid>();
            IncludedListenerClasses = new List<Guid>();
        }

        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            DialogueNode newNode = this.MemberwiseClone() as DialogueNode;
            // MemberwiseClone alone would leave the copy pointing at the same list objects as this
            // node.
            newNode.CloneLists(this);

            return newNode;
        }

        public virtual void CloneLists(DialogueNode node)
        {
            // The FlowChartNode part is handled first. Then each list is replaced by a new list
            // filled from the given node, so the guids are copied but the lists are not shared.
            // Clone passes the source node, but a call with any other node makes this node's lists
            // copies of that node's lists.
            base.CloneLists(node);
            ExcludedSpeakerClasses = new List<Guid>();
            ExcludedListenerClasses = new List<Guid>();
            IncludedSpeakerClasses = new List<Guid>();
            IncludedListenerClasses = new List<Guid>();
            ExcludedSpeakerClasses.AddRange(node.ExcludedSpeakerClasses);
            ExcludedListenerClasses.AddRange(node.ExcludedListenerClasses);
            IncludedSpeakerClasses.AddRange(node.IncludedSpeakerClasses);
            IncludedListenerClasses.AddRange(node.IncludedListenerClasses);
        }

        #endregion

        [TypeConverter(typeof(EnumDisplay))]
        [DisplayName("Play Type")]
        [Description("The way the dialogue node selects which child node to play.")]
        [Category("Behavior")]
        [SortedProperty(250)]
        public PlayType PlayType
        {
            get;
            set;
        }

        [TypeConverter(typeof(EnumDisplay))]
        [DisplayName("Persistence")]
        [Description("Set how the play status is remembered.")]
        [Category("Behavior")]
        [SortedProperty(255)]
        public PersistenceType Persistence
        {
            get;
            set;
        }

        /// <summary>
        /// Unsigned, so the weight cannot go below zero; it starts at 0.
        /// </summary>
        [DisplayName("No Play Random Weight")]
        [Description("If the node is set to random play type, this is the weighting that no node will play.")]
        [Category("Behavior")]
        [SortedProperty(260)]
        public uint NoPlayRandomWeight
        {
            get;
            set;
        }

        /// <summary>
        /// VOFilename, VoiceType and the class lists are hidden from the grid, but they are still
        /// public read-write properties, so XmlSerializer writes them.
        /// </summary>
        [Browsable(false)]
        public string VOFilename
        {
            get;
            set;
        }

        [Browsable(false)]
        public string VoiceType
        {
            get;
            set;
        }

        [Browsable(false)]
        public List<Guid> ExcludedSpeakerClasses
        {
            get;
            set;
        }

        [Browsable( false )]
        public List<Guid> ExcludedListenerClasses
        {
            get;
            set;
        }

        [Browsable(false)]
        public List<Guid> IncludedSpeakerClasses
        {
            get;
            set;
        }

        [Browsable(false)]
        public List<Guid> IncludedListenerClasses
        {
            get;
            set;
        }




        [DisplayName("Is Question Node")]
        [Description("If true, ghost nodes linking to the question node will display the responses coming out of the question node instead of the question node itself.")]
        [CheckBoxLook]
        [CheckBoxFeel]
        [Category("Flags")]
        [SortedProperty(90)]
        public bool IsQuestionNode
        {
            get;
            set;
        }

        [DisplayName("Is Temp Text")]
        [Description("If true, the node is marked as using temp text. This alerts users that the text for this node is not final.")]
        [CheckBoxLook]
        [CheckBoxFeel]
        [Category("Flags")]
        [SortedProperty(95)]
        public bool IsTempText
        {
            get;
            set;
        }
        

        [CheckBoxLook]        
        [DisplayName("Not Skippable")]
        [Description("If true, the node cannot be skipped by user input.")]
        [CheckBoxFeel]
        [Category("Flags")]
        [SortedProperty(60)]
        public bool NotSkippable
        {
            get;
            set;
        }

        [DisplayName("Play VO as 3D Sound")]
        [Description("If true, the voice over sound played for this node will be played as a position sound. Otherwise it is played as a 2D sound.")]
        [CheckBoxLook]        
        [CheckBoxFeel]
        [Category("Flags")]
        [SortedProperty(98)]
        public bool PlayVOAs3DSound
        {
            // Not set in the constructor, so it starts false.
            get;
            set;
        }




        [DisplayName("Display Type")]
        [Description("How the node will be displayed to the player.")]
        [Category("Appearance")]
        [SortedProperty(350)]
        public DisplayType DisplayType
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only and XmlIgnore, so it is never saved. Subclasses may override it; this base
        /// returns General.
        /// </summary>
        [Browsable( false )]
        [XmlIgnore]
        public virtual StringType StringType
        {
            get
            {
                return StringType.General;
            }
        }

    }
}
