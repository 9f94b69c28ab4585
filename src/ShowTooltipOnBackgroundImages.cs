/*
 * On click, parses the parent's name as a tier index and points the info panel at a unit, then
 * shows a cannot-afford message. The unit is an upgrade of the clicked target when the build
 * overlay's upgrade list is active, otherwise the active team's entry.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShowTooltipOnBackgroundImages : MonoBehaviour, IPointerClickHandler
{
    private LegionnaireList buildOverlay;
    private ClickHandler click;
    private TextAnimation mainTextAnimation;

    private int tier;

    // Use this for initialization
    void Start()
    {
        mainTextAnimation = GameObject.FindWithTag("TextAnimation").transform.Find("MainText").GetComponent<TextAnimation>();

        buildOverlay = GameObject.FindGameObjectWithTag("buildOverlay").GetComponent<LegionnaireList>();
        click = GameObject.Find("ClickHandler").GetComponent<ClickHandler>();
    }

    //Takes care of the click, Calls the other scripts to change infopanel
    public void OnPointerClick(PointerEventData eventData)
    {
        // The parent name must be an integer string such as "2", otherwise int.Parse throws.
        tier = int.Parse(transform.parent.name);
        if(buildOverlay.updateListActive && click.ClickedTarget != null && click.ClickedTarget.name != "Sell" && click.ClickedTarget.name != "Confirm" && click.ClickedTarget.name != "EmptySprite")
        {
            // The Count check keeps the index in range: tier 2 needs at least three upgrades.
            if(click.ClickedTarget != null && click.ClickedTarget.GetComponent<UpgradesScript>().list.Count > tier && click.ClickedTarget.GetComponent<UpgradesScript>().list[tier].GetComponent<BaseBehaviour>() != null)
            {
                click.ChangeInfoTarget(click.ClickedTarget.GetComponent<UpgradesScript>().list[tier].GetComponent<BaseBehaviour>());
            }
            mainTextAnimation.pushText("Can not afford this upgrade");
        }
        else
        {
            // ActiveTeamList must have more than tier entries here.
            click.ChangeInfoTarget(buildOverlay.ActiveTeamList[tier].GetComponent<BaseBehaviour>());
            mainTextAnimation.pushText("Can not afford this mercenary");
        }
    }
}
