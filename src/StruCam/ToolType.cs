/*
 * Enumerates tool kinds, from drilling and punching to slots and countersinking.
 */
namespace TALLENEX.StruCam
{
    public enum ToolType
    {
        Drill,
        RoundPunch,
        RoundPunchSlot,
        OvalPunch,
        SquarePunch,
        DrillSlot,
        CounterSunk,
        THole,
    }
}
