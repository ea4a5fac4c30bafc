// Stand-in for SAP Business One's client / UI API (SAPbouiCOM): the application's event delegates and event objects.
namespace SAPbouiCOM
{
    public delegate void _IApplicationEvents_AppEventEventHandler(BoAppEventTypes EventType);
    public delegate void _IApplicationEvents_MenuEventEventHandler(ref MenuEvent pVal, out bool BubbleEvent);
    public delegate void _IApplicationEvents_ItemEventEventHandler(string FormUID, ref ItemEvent pVal, out bool BubbleEvent);
    public delegate void _IApplicationEvents_FormDataEventEventHandler(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent);
    public delegate void _IApplicationEvents_RightClickEventEventHandler(ref ContextMenuInfo eventInfo, out bool BubbleEvent);
    public delegate void _IApplicationEvents_StatusBarEventEventHandler(string Text, BoStatusBarMessageType messageType);

    /// <summary>An item event: what happened on which form, item, column and row.</summary>
    public class ItemEvent
    {
        internal ItemEvent() { }
        public string FormUID { get; internal set; }
        public string FormTypeEx { get; internal set; }
        public int FormType { get; internal set; }
        public int FormTypeCount { get; internal set; }
        public int FormMode { get; internal set; }
        public string ItemUID { get; internal set; }
        public string ColUID { get; internal set; }
        public int Row { get; internal set; }
        public BoEventTypes EventType { get; internal set; }
        public bool BeforeAction { get; internal set; }
        public bool Before_Action { get { return BeforeAction; } }
        public bool ActionSuccess { get; internal set; }
        public bool Action_Success { get { return ActionSuccess; } }
        public bool InnerEvent { get; internal set; }
        public bool ItemChanged { get; internal set; }
        public int CharPressed { get; internal set; }
        public BoModifiersEnum Modifiers { get; internal set; }
        public bool PopUpIndicator { get; internal set; }
    }

    public interface IChooseFromListEvent
    {
        string FormUID { get; }
        string ChooseFromListUID { get; }
        DataTable SelectedObjects { get; }
    }

    /// <summary>The item event of et_CHOOSE_FROM_LIST; SelectedObjects is null when the user cancelled.</summary>
    public class ChooseFromListEvent : ItemEvent, IChooseFromListEvent
    {
        internal ChooseFromListEvent() { }
        public string ChooseFromListUID { get; internal set; }
        public DataTable SelectedObjects { get; internal set; }
    }

    public class MenuEvent
    {
        internal MenuEvent() { }
        public string MenuUID { get; internal set; }
        public bool BeforeAction { get; internal set; }
        public bool InnerEvent { get; internal set; }
    }

    public class BusinessObjectInfo
    {
        internal BusinessObjectInfo() { }
        public string FormUID { get; internal set; }
        public string FormTypeEx { get; internal set; }
        public string Type { get; internal set; }
        public string ObjectKey { get; internal set; }
        public BoEventTypes EventType { get; internal set; }
        public bool BeforeAction { get; internal set; }
        public bool ActionSuccess { get; internal set; }
    }

    public class ContextMenuInfo
    {
        internal ContextMenuInfo() { }
        public string FormUID { get; internal set; }
        public string ItemUID { get; internal set; }
        public string ColUID { get; internal set; }
        public int Row { get; internal set; }
        public BoEventTypes EventType { get; internal set; }
        public bool BeforeAction { get; internal set; }
        public bool ActionSuccess { get; internal set; }
    }
}
