// Stand-in for the instrument framework: Softkeys (the host program's part that this plug-in calls).

namespace Agilent.CYVOTOR.Explorer.GUI.ActiveEntry
{
    public delegate void StepKeyDelegate();
    public delegate void RPGAcceleratorDelegate();
}
namespace Agilent.CYVOTOR.Explorer.Gui.LLGraphics.Annotations.LeftPanel
{
    public class FrontPanel
    {
    }
}
namespace Agilent.CYVOTOR.Explorer.Softkey
{
    public class AutoManualValueKeyDefinition : SoftkeyDefinition
    {
    }
    public class CDFActiveEntryKeyDefinition : SoftkeyDefinition
    {
    }
    public class DoubleValKeyDefinition : CDFActiveEntryKeyDefinition
    {
    }
    public class EnumKeyDefinition : SoftkeyDefinition
    {
    }
    public class SoftkeyDefinition
    {
    }
    public class SoftkeyMenuDefinition
    {
    }
    public class SubMenuKeyDefinition : SoftkeyDefinition
    {
    }
    public class ActionKeyDefinition : SoftkeyDefinition
    {
    }
    public class BackMenuKeyDefinition : SoftkeyDefinition
    {
    }
    public class BoolKeyDefinition : SoftkeyDefinition
    {
        public enum BoolVals { OffOn, OnOff, TrueFalse }
    }
    public class CallbackKeyDefinition
    {
    }
    public class CDFElementGroupKeyDefinition : SoftkeyDefinition
    {
    }
    public class DoubleWithEnumOnArrayValKeyDefinition : CDFActiveEntryKeyDefinition
    {
    }
    public class EnumIntKeyDefinition
    {
    }
    public class EnumSubMenuKeyDefinition : SoftkeyDefinition
    {
    }
    public class FixedValueSubMenuKeyDefinition
    {
    }
    public class OneOfNKeyDefinition
    {
    }
    public class PickListKeyDefinition : SoftkeyDefinition
    {
    }
    public class SoftkeyMenu2
    {
    }
    public class UnusedKeyDefinition : SoftkeyDefinition
    {
    }
}
namespace Agilent.CYVOTOR.Explorer.Utility
{
    public class AlphaEditWindowControl
    {
    }
    public interface IArrayEditEntryHandler { }
}
namespace Agilent.Cdf.Api.UI
{
    public enum SessionListActivity { GenericManager, RegisterArmMenu }
    public enum TypeButton {  }
}
