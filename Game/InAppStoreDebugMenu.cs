/*
 * Debug overlay for the in-app store: it initializes the store on start and shuts it down on quit.
 * While the cheat GUI is visible, it draws buttons that buy two fixed product ids. Below them it
 * draws one label per store product with its purchase state, stacked 30 pixels apart from y 150,
 * so the third product sits at y 210.
 */
using UnityEngine;
using TordeRel;
using TordeRel.GamersNetwork;
using TordeRel.InAppStore;

public class InAppStoreDebugMenu : MonoBehaviour
{
	void Start()
	{
		InAppStore.Initialize();
	}

	void OnApplicationQuit()
	{
		InAppStore.DeInitialize();
	}

	void Update()
	{
	}

    void OnGUI()
    {
        if (Cheat.Instance.isGuiVisible)
        {
            if (GUI.Button(new Rect(30, 30, 150, 100), "Buy LevelPack"))
            {
                InAppStore.Purchase("LevelPack");
            }
            if (GUI.Button(new Rect(200, 30, 150, 100), "Buy TestProduct"))
            {
                InAppStore.Purchase("TestProduct");
            }

            InAppStoreProduct[] products = InAppStore.GetProducts();
            for (int i = 0; i < products.Length; ++i)
            {
                string s = "";
                if (products[i].purchased)
                {
                    s = products[i].productID + ": PURCHASED";
                }
                else
                {
                    s = products[i].productID + ": NOT PURCHASED";
                }
                GUI.Label(new Rect(30, 150 + (i * 30), 150, 30), s);
            }
        }
    }
}
