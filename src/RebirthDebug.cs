/*
 * Runs the rebirth screen on its own with an inspector-set player. Ad setup comes first, then the
 * screen is shown with callbacks for releasing abilities and replacing the player.
 */
using UnityEngine;

public class RebirthDebug : MonoBehaviour
{
    [SerializeField]
    private PlayerParameter playerParameter;

    void Start()
    {
        FindObjectOfType<AdsWrapper>().Initialize();
        var rebirthScene = FindObjectOfType<RebirthSceneManager>();
        rebirthScene.Show(playerParameter, OnUpdateAbility, OnUpdatePlayer, true);
    }

    /// <summary>
    /// Marks the ability released and pays its cost in soul points, then asks the rebirth screen to
    /// rebuild its ability list from the updated player.
    /// </summary>
    private void OnUpdateAbility(AbilityDefinition ability)
    {
        playerParameter.ReleasedAbilityIdList.Add(ability.Id);
        playerParameter.CurrentSoulPoint -= ability.Point;

        var abilityDefinitionList = AbilityDefinition.LoadAbilityDefinitionList();
        var shownList = AbilityShownData.CreateReleaseCandidateList(abilityDefinitionList, playerParameter.ReleasedAbilityIdList, playerParameter.CurrentTotalSoulPoint);

        var rebirthScene = FindObjectOfType<RebirthSceneManager>();
        rebirthScene.UpdateAbilityList(playerParameter, OnUpdateAbility);
    }

    private void OnUpdatePlayer(PlayerParameter playerParameter)
    {
        // Swaps the reference, so later ability releases change the new player object.
        this.playerParameter = playerParameter;
    }
}
