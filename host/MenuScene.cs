// The "menu" scene, built in code as ../shared/SCENES.md lists it: sounds, addresses, loading
// backdrop, the level select with its pages, and the menu's buttons.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

static class MenuScene
{
    public static void Build()
    {
        Kit.Make("Sounder", null, Vector3.zero, typeof(Sounder));
        var urls = Kit.Make("URLsManager", null, Vector3.zero, typeof(URLsManager)).GetComponent<URLsManager>();
        urls.gameURL = "https://example.com/game";
        urls.freeGamesURL = "https://example.com/free-games";
        var canvas = Kit.UI("Canvas", null).transform;

        var prefabs = Kit.Prefabs();
        var button = Kit.UI("LevelButton", prefabs, typeof(LvlButton), typeof(Button), typeof(Image));
        button.GetComponent<Button>().interactable = false;
        Kit.Text("Text", button.transform);
        var block = Kit.UI("Block", prefabs, typeof(GridLayoutGroup));

        var menu = Kit.UI("MenuController", canvas, typeof(MenuController)).GetComponent<MenuController>();
        var levels = Kit.UI("Levels", menu.transform, typeof(GridLayoutGroup));
        levels.GetComponent<GridLayoutGroup>().spacing = new Vector2(20f, 20f);
        menu.Levels = (RectTransform)levels.transform;
        menu.PrefabBtn = button.GetComponent<LvlButton>();
        menu.PrefabBlock = block.GetComponent<GridLayoutGroup>();
        menu.Prew = Kit.Button("Back", menu.transform, () => menu.Swipe(-1));
        menu.Forw = Kit.Button("Forward", menu.transform, () => menu.Swipe(1));
        menu.lvl_opened = Kit.Sprite("level_opened");
        menu.lvl_completed = Kit.Sprite("level_completed");
        menu.Blocks = new List<GameObject>();
        menu.CountInGroup = 10;

        Kit.Button("Play", canvas, menu.OpenLevels);
        Kit.Button("FreeRoam", canvas, () => menu.LoadLevel(0));
        Kit.Button("MoreGames", canvas, urls.OpenFreeGamesURL);
        Kit.Button("RateGame", canvas, urls.OpenGameURL);
        Kit.Button("Quit", canvas, menu.Quit);

        var loading = Kit.UI("Loading", canvas, typeof(Loading)).GetComponent<Loading>();
        loading.Back = Kit.UI("LoadingBack", loading.transform, typeof(Image));
        loading.Progress = Kit.UI("LoadingBar", loading.Back.transform, typeof(Slider)).GetComponent<Slider>();
        loading.Back.SetActive(false);
    }
}
