using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's gold, wood (called ore in messages) and workers, shown in the panel's Texts. Each
/// second of game time every worker mines one gold and the wood income is added.
/// </summary>
public class ResourceHandler : MonoBehaviour
{
    public int Gold = 100;
    public int Wood;
    public int Workers = 1;
    public int workerCost = 50;
    public int maxWorkers = 5;
    public int UpgradeCost = 100;
    public int woodIncome = 1;
    public Text goldText;
    public Text woodText;
    public Text workersText;

    private float sinceIncome;

    // Update is called once per frame
    void Update()
    {
        sinceIncome += Time.deltaTime;
        if (sinceIncome >= 1)
        {
            sinceIncome -= 1;
            Gold += Workers;
            Wood += woodIncome;
        }
        goldText.text = Gold.ToString();
        woodText.text = Wood.ToString();
        workersText.text = Workers + "/" + maxWorkers;
    }

    public void AddWorker()
    {
        Workers++;
    }

    public void PayGold(int amount)
    {
        Gold -= amount;
    }

    public void PayWood(int amount)
    {
        Wood -= amount;
    }

    public void AddWoodIncome()
    {
        woodIncome++;
    }

    public void AddUpgradeCost()
    {
        UpgradeCost += 50;
    }
}
