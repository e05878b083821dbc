/*
 * Builds a preview of the player's deck stats for an equipment change. It first writes the current
 * values with SetStat, then hides every status icon and turns on the icons of the incoming
 * hardware. Last, it passes the recalculated values to UpdateStat. Every figure is a character
 * sheet base value plus a deck bonus, read through the SessionManager singleton at call time. Show
 * and Initialize run this synchronously, while the coroutines coordinate the Hide trigger through
 * the three flags.
 */
using Code.Game.Character;
using Code.Game.Character.Equipment.Hardware;
using Code.Game.Session;
using System.Collections;
using Code.Game.Battle.StatusEffects;
using Code.Game.Gui.Widgets.Battle;
using Code.Game.Gui.Widgets.GameMenu;
using Code.Utils;
using UnityEngine;

namespace Code.Game.Gui.Widgets
{
  public class HardwareEffectsPanel : JMMonoBehaviour
  {
    public UpdatableStat RamStat;
    public GameObject AbilityList;
    public GameObject StatusEffectList;
    public UpdatableStat AttackStat;
    public UpdatableStat AttackPercentStat;
    public UpdatableStat DefenseStat;
    public UpdatableStat DefensePercentStat;
    public UpdatableStat MagicAttackStat;
    public UpdatableStat MagicDefenseStat;
    public UpdatableStat MagicDefensePercentStat;
    public GameObject AnimationContainer;

    /// <summary>
    /// Set once DoShow has passed its hide wait; DoShow reads it to decide whether a Hide trigger
    /// is needed first.
    /// </summary>
    private bool currentlyShown;
    /// <summary>
    /// While set, DoShow skips Initialize.
    /// </summary>
    private bool showAnimInProgress;
    /// <summary>
    /// Stops DoShow from firing a second Hide trigger while one is already pending.
    /// </summary>
    private bool hideAnimInProgress;

    /// <summary>
    /// A null newBaseHardware enables no icons and recomputes the deck with only the exclusion
    /// applied.
    /// </summary>
    public void Initialize(BaseHardware currentBaseHardware,
      BaseHardware newBaseHardware)
    {
      updateStatsForSwappingBaseHardware(currentBaseHardware, newBaseHardware);
    }

    public void Show(BaseHardware currentBaseHardware, BaseHardware newBaseHardware)
    {
      // Stats are filled before activation, so when the panel was inactive,
      // setStatusEffectIconState activates matching icons without starting their animation
      // coroutine.
      Initialize(currentBaseHardware, newBaseHardware);
      gameObject.SetActive(true);
    }

    public void Hide()
    {
      gameObject.SetActive(false);
    }

    private IEnumerator DoShow(BaseHardware currentBaseHardware,
      BaseHardware newBaseHardware)
    {
      if (currentlyShown && !hideAnimInProgress)
      {
        hideAnimInProgress = true;
        SetAnimation("Hide");
      }

      // The wait runs even when no Hide trigger was set above, for example on the first show.
      yield return StartCoroutine(
        WaitForAnimation("Hide"));
      currentlyShown = true;
      hideAnimInProgress = false;
      AnimationContainer.SetActive(false);
      if (!showAnimInProgress)
      {
        Initialize(currentBaseHardware, newBaseHardware);
      }
      showAnimInProgress = true;
      showAnimInProgress = false;
    }

    private IEnumerator WaitForShowHide(string trigger, bool setActiveAfterwards)
    {
      yield return StartCoroutine(WaitForAnimation(trigger));
      // The active state changes only after the animation finishes, so a hide animation can play
      // out before the panel disappears.
      gameObject.SetActive(setActiveAfterwards);
    }

    /// <summary>
    /// Writes values without animation. Each stat is the sheet's base from its getter with argument
    /// 0 plus the deck bonus computed without the given hardware; for example, GetAttack(0) of 10
    /// and AttackBonus of 3 shows 13. Callers in this class pass null.
    /// </summary>
    private void setDeckStatsExcludingHardware(BaseHardware baseHardware)
    {
      var playerCharacter = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet;
      var bonusStats = playerCharacter.Deck.GetBonusStatsExcludingSpecifiedHardware(baseHardware);
      RamStat.SetStat(playerCharacter.Deck.RamSizeExcludingHardware(baseHardware));
      AttackStat.SetStat(playerCharacter.GetAttack(0) + bonusStats.AttackBonus);
      AttackPercentStat.SetStat(playerCharacter.GetAttackPercent(0) +
        bonusStats.AttackPercentBonus);
      DefenseStat.SetStat(playerCharacter.GetDefense(0) + bonusStats.DefenseBonus);
      DefensePercentStat.SetStat(playerCharacter.GetDefensePercent(0) +
        bonusStats.DefenseBonusPercent);
      MagicAttackStat.SetStat(playerCharacter.GetMagicAttack(0) + bonusStats.MagicAttackBonus);
      MagicDefenseStat.SetStat(playerCharacter.GetMagicDefense(0) +
        bonusStats.MagicDefenseBonus);
      MagicDefensePercentStat.SetStat(playerCharacter.GetMagicDefensePercent(0) +
        bonusStats.MagicDefenseBonusPercent);
    }

    private void disableStatusEffectIcons()
    {
      // The default lookup returns only active icons, which is enough because inactive ones are
      // already off.
      var statusEffectIcons =
        StatusEffectList.GetComponentsInChildren<StatusEffectIcon>();
      foreach (var statusEffectIcon in statusEffectIcons)
      {
        statusEffectIcon.gameObject.SetActive(false);
      }
    }

    private void setStatusEffectIconState(StatusEffectType statusEffectType,
      bool isEnabled)
    {
      // Includes inactive children, since disableStatusEffectIcons has just deactivated them all.
      var statusEffectIcons =
        StatusEffectList.GetComponentsInChildren<StatusEffectIcon>(true);
      foreach (var statusEffectIcon in statusEffectIcons)
      {
        if (statusEffectIcon.StatusEffectType == statusEffectType)
        {
          statusEffectIcon.gameObject.SetActive(isEnabled);
          // Only the first icon of the given type is touched: break and return both end the loop.
          if (!isEnabled || !gameObject.activeInHierarchy)
          {
            break;   //No need to play an animation on disabled objects.
          }
          // StartCoroutine needs an active GameObject, which the activeInHierarchy check above
          // ensures.
          StartCoroutine(waitOneFrameToSetAnimationOnStatusIcon(statusEffectIcon));
          return;
        }
      }
    }

    private void updateStatsForSwappingBaseHardware(BaseHardware hardwareToExclude,
      BaseHardware hardwareToInclude)
    {
      // Establishes the values shown before the UpdateStat calls that follow.
      setDeckStatsExcludingHardware(null);
      disableStatusEffectIcons();
      if (hardwareToInclude != null)
      {
        // Icons reflect only the incoming hardware's status effects; nothing is enabled for the
        // hardware being replaced.
        var statusEffectTypes = hardwareToInclude.StatusEffectTypes;
        foreach (var statusEffectType in statusEffectTypes)
        {
          setStatusEffectIconState(statusEffectType, true);
        }
        setDeckStatsExcludingHardware(null);
        updateDeckStatsExcludingAndIncludingHardware(hardwareToExclude,
          hardwareToInclude);
      }
      else
      {
        // With no candidate, the preview shows the deck with the current hardware removed.
        updateDeckStatsExcludingAndIncludingHardware(hardwareToExclude, null);
      }
    }

    /// <summary>
    /// Same flow as swapping, but the new values come from the deck with the hardware added and
    /// nothing removed. With null input, only the baseline is written and the icons are cleared.
    /// </summary>
    private void updateStatsForAddingBaseHardware(BaseHardware hardwareToInclude)
    {
      setDeckStatsExcludingHardware(null);
      disableStatusEffectIcons();
      if (hardwareToInclude != null)
      {
        var statusEffectTypes = hardwareToInclude.StatusEffectTypes;
        foreach (var statusEffectType in statusEffectTypes)
        {
          setStatusEffectIconState(statusEffectType, true);
        }
        setDeckStatsExcludingHardware(null);
        updateDeckStatsAddingHardware(hardwareToInclude);
      }
    }

    /// <summary>
    /// Mirrors setDeckStatsExcludingHardware field by field, but calls UpdateStat with the deck's
    /// bonus after removing one hardware and adding the other. Each stat therefore moves from the
    /// baseline to the new total.
    /// </summary>
    private void updateDeckStatsExcludingAndIncludingHardware(
      BaseHardware hardwareToExclude, BaseHardware hardwareToInclude)
    {
      var playerCharacter = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet;
      var bonusStats =
        playerCharacter.Deck.GetBonusStatsExcludingAndIncludingSpecifiedHardware(
          hardwareToExclude, hardwareToInclude);
      RamStat.UpdateStat(
        playerCharacter.Deck.RamSizeExcludingAndIncludingHardware(hardwareToExclude,
          hardwareToInclude));
      AttackStat.UpdateStat(playerCharacter.GetAttack(0) + bonusStats.AttackBonus);
      AttackPercentStat.UpdateStat(playerCharacter.GetAttackPercent(0) +
        bonusStats.AttackPercentBonus);
      DefenseStat.UpdateStat(playerCharacter.GetDefense(0) + bonusStats.DefenseBonus);
      DefensePercentStat.UpdateStat(playerCharacter.GetDefensePercent(0) +
        bonusStats.DefenseBonusPercent);
      MagicAttackStat.UpdateStat(playerCharacter.GetMagicAttack(0) + bonusStats.MagicAttackBonus);
      MagicDefenseStat.UpdateStat(playerCharacter.GetMagicDefense(0) +
        bonusStats.MagicDefenseBonus);
      MagicDefensePercentStat.UpdateStat(playerCharacter.GetMagicDefensePercent(0) +
        bonusStats.MagicDefenseBonusPercent);
    }

    /// <summary>
    /// Same sums as the swap version, but with the bonus and RAM size taken from the deck with the
    /// hardware added.
    /// </summary>
    private void updateDeckStatsAddingHardware(
      BaseHardware hardwareToInclude)
    {
      var playerCharacter = SingletonMonoBehaviour<SessionManager>.Instance.SessionData.PlayerCharacterSheet;
      var bonusStats =
        playerCharacter.Deck.GetBonusStatsIncludingSpecifiedHardware(hardwareToInclude);
      RamStat.UpdateStat(
        playerCharacter.Deck.RamSizeIncludingHardware(hardwareToInclude));
      AttackStat.UpdateStat(playerCharacter.GetAttack(0) + bonusStats.AttackBonus);
      AttackPercentStat.UpdateStat(playerCharacter.GetAttackPercent(0) +
        bonusStats.AttackPercentBonus);
      DefenseStat.UpdateStat(playerCharacter.GetDefense(0) + bonusStats.DefenseBonus);
      DefensePercentStat.UpdateStat(playerCharacter.GetDefensePercent(0) +
        bonusStats.DefenseBonusPercent);
      MagicAttackStat.UpdateStat(playerCharacter.GetMagicAttack(0) + bonusStats.MagicAttackBonus);
      MagicDefenseStat.UpdateStat(playerCharacter.GetMagicDefense(0) +
        bonusStats.MagicDefenseBonus);
      MagicDefensePercentStat.UpdateStat(playerCharacter.GetMagicDefensePercent(0) +
        bonusStats.MagicDefenseBonusPercent);
    }

    /// <summary>
    /// Runs a frame after the icon is activated, then clears any earlier triggers before setting
    /// Normal.
    /// </summary>
    private IEnumerator waitOneFrameToSetAnimationOnStatusIcon(
      StatusEffectIcon statusEffectIcon)
    {
      yield return null;
      statusEffectIcon.ResetTriggers();
      statusEffectIcon.SetAnimation("Normal");
    }
  }
}
