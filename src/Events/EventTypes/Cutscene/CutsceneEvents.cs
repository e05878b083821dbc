/*
 * Events that drive cutscene playback. One starts a cutscene from its data, one is empty, and the
 * others ask for a text dialog or a received software or hardware dialog. Each dialog request
 * carries the action that raised it.
 */
using Code.Game.Cutscene;
using Code.Game.Cutscene.CutsceneActions.Item;

namespace Code.Events.EventTypes.Cutscene
{
    public class CutscenePlayEvent : GameEvent
    {
        public CutsceneData CutsceneData;

        public CutscenePlayEvent(CutsceneData cutsceneData)
        {
            CutsceneData = cutsceneData;
        }
    }

    public class CutsceneEndEvent : GameEvent
    {
    }

    public class CutsceneShowDialogEvent : GameEvent
    {
        /// <summary>
        /// Typed as the base action, so any cutscene action can raise a text dialog.
        /// </summary>
        public BaseCutsceneAction CutsceneAction;
        public string TitleText;
        public string BodyText;
        /// <summary>
        /// Stored unchanged; the event gives it no meaning of its own.
        /// </summary>
        public bool IsMainDialog;

        public CutsceneShowDialogEvent(BaseCutsceneAction cutsceneAction, string titleText, string bodyText, bool isMainDialog)
        {
            CutsceneAction = cutsceneAction;
            TitleText = titleText;
            BodyText = bodyText;
            IsMainDialog = isMainDialog;
        }
    }

    /// <summary>
    /// The two receive dialogs carry the item action itself rather than text, so the receiver reads
    /// what was given from that action.
    /// </summary>
    public class CutsceneShowReceiveSoftwareDialog : GameEvent
    {
        public ItemGiveSoftware ItemGiveSoftwareAction;

        public CutsceneShowReceiveSoftwareDialog(ItemGiveSoftware itemGiveSoftwareAction)
        {
            ItemGiveSoftwareAction = itemGiveSoftwareAction;
        }
    }

    public class CutsceneShowReceiveHardwareDialog : GameEvent
    {
        public ItemGiveHardware ItemGiveHardwareAction;

        public CutsceneShowReceiveHardwareDialog(ItemGiveHardware itemGiveHardwareAction)
        {
            ItemGiveHardwareAction = itemGiveHardwareAction;
        }
    }
}
