// J7, J8, J9, J10 and J20 of ../shared/JOBS.md: eating, survival, death, grabbing and feedback in the game scene.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SurvivalTests
{
    /// <summary>
    /// This is a shortcut to the live player's stats, which the tests read and overwrite directly.
    /// </summary>
    static PlayerStats Stats { get { return PlayerController.Instance.Stats; } }

    /// <summary>
    /// The NPC is taken from the spawn controller and set on the ground at (x, 0, z), so a test
    /// decides exactly where an animal stands.
    /// </summary>
    static NPCBehaviour Near(string kind, float x, float z)
    {
        var npc = MainConroller.Instance.spawn_controller.Spawn(kind);
        npc.transform.position = new Vector3(x, 0, z);
        return npc;
    }

    [Fact]
    public void J7_EatAndDrink()
    {
        using var p = new Play();
        Random.InitState(1);
        p.Mission(0);
        // Water is lowered to 100 so the +30 from the barrel shows below the cap, giving 130.
        Stats[StatType.water] = 100;
        // At (5, 0, 6) the player is beside the Water Barrel. The 0.1 s wait lets the Eat button
        // switch to the drink sprite.
        Play.Place("Player", 5, 0, 6);
        var look = Play.Lines(p.Do("wait 0.1", "look"));
        Assert.Contains("Eat: Image sprite=drink fill=1.00 color=RGBA(1.000, 1.000, 1.000, 1.000)", look);
        var drink = p.Do("tap Eat", "look");
        Assert.Contains("Sound: drink", drink);
        Assert.Contains("TextMesh \"Water +30", drink);
        Assert.DoesNotContain("Eat: Image", drink);
        // The range allows for water draining during the frames between commands.
        Assert.InRange(Stats[StatType.water], 129, 130);
        // A used barrel hides its mesh and collider and loses its tag. It comes back after about
        // 30 s: gone at 29 s, back at 30.1 s, tagged water again.
        var barrel = Engine.FindAnywhere("Water Barrel");
        Assert.False(barrel.GetComponent<MeshRenderer>().enabled);
        Assert.False(barrel.GetComponent<Collider>().enabled);
        Assert.Equal("Untagged", barrel.tag);
        Assert.DoesNotContain("Eat: Image", p.Do("wait 29", "look"));
        Assert.Contains("Eat: Image sprite=drink", p.Do("wait 1.1", "look"));
        Assert.True(barrel.GetComponent<MeshRenderer>().enabled);
        Assert.Equal("water", barrel.tag);

        // The rat stands two units from the player, close enough for one Attack to kill it. Eating
        // it adds 20 food (100 to 120) and 5 health, and deactivates the corpse.
        Play.Place("Player", 20, 0, -10);
        var rat = Near("Rat", 20, -8);
        Stats[StatType.hunger] = 100;
        Stats[StatType.health] = 50;
        p.Do("wait 0.1", "tap Attack");
        Assert.Contains("Eat: Image sprite=eat", p.Do("look"));
        var eat = p.Do("tap Eat", "look");
        Assert.Contains("Sound: eat", eat);
        Assert.Contains("TextMesh \"Health +5 \\n Food +20\"", eat);
        Assert.InRange(Stats[StatType.hunger], 119, 120);
        Assert.False(rat.gameObject.activeSelf);
        Assert.DoesNotContain("Eat: Image", eat);
    }

    [Fact]
    public void J8_Survival()
    {
        using var p = new Play();
        Random.InitState(1);
        p.Mission(0);
        // Over 4 s, health rises from 50 to between 65 and 70. Hunger and water fall from their
        // maximum of 200 by only a few points.
        Stats[StatType.health] = 50;
        p.Do("wait 4");
        Assert.InRange(Stats[StatType.health], 65, 70);
        Assert.InRange(Stats[StatType.hunger], 197, 199);
        Assert.InRange(Stats[StatType.water], 197, 199);
        var hunger = Engine.FindAnywhere("Hunger").GetComponent<Indicator>();
        // The hunger bar's fill is the value divided by the maximum of 200.
        Assert.Equal(Stats[StatType.hunger] / 200f, hunger.fill.fillAmount);
        int low = 100;
        // The handler keeps the lowest health value reported, so a drop is seen even if health
        // later recovers.
        Stats.OnValueChanged += (type, value) => low = type == StatType.health ? Mathf.Min(low, value) : low;
        Stats[StatType.health] = 100;
        Stats[StatType.hunger] = 0;
        Stats[StatType.water] = 0;
        // With no food or water, health falls only from 100 to 98 over 4 s. Meanwhile the hunger
        // bar goes to its Low animation and the water bar panics.
        p.Do("wait 4");
        Assert.Equal(98, low);
        Assert.True(hunger.anim.GetCurrentAnimatorStateInfo(0).IsName("Low"));
        Assert.True(Engine.FindAnywhere("Water").GetComponent<Indicator>().Panic);
        // Raising hunger to 100 returns its bar to Normal within 2 s.
        Stats[StatType.hunger] = 100;
        p.Do("wait 2");
        Assert.True(hunger.anim.GetCurrentAnimatorStateInfo(0).IsName("Normal"));
    }

    [Fact]
    public void J9_DeathAndRevival()
    {
        using var p = new Play("HigestLevel=5");
        Random.InitState(1);
        p.Mission(5);
        // Three wolves spawned one unit ahead and across the player's path attack together. The
        // loop waits up to 40 × 0.5 = 20 s for the dead screen.
        for (int i = -1; i <= 1; i++) Near("Wolf", i, 1);
        var health = GameObject.Find("Canvas").transform.Find("Health").GetComponent<Indicator>();
        var dead = MainConroller.Instance.dead_screen;
        var output = p.Do("wait 1.5");
        Assert.Contains("Sound: attack", output);
        Assert.True(health.fill.fillAmount < 1f);
        for (int i = 0; i < 40 && !dead.activeSelf; i++) output += p.Do("wait 0.5");
        Assert.Equal(0, Stats[StatType.health]);
        // Death shows an interstitial ad and stops time. One second later, Revive plays a rewarded
        // ad and restores 100 health, a full bar and normal time.
        Assert.Contains("Ad: interstitial shown", output);
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("Revive: Button interactable", p.Do("wait 1", "look"));
        Assert.Contains("Ad: rewarded ad watched", p.Do("tap Revive"));
        Assert.Equal(100, Stats[StatType.health]);
        Assert.Equal(1f, health.fill.fillAmount);
        Assert.False(dead.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void J10_Grab()
    {
        using var p = new Play();
        Random.InitState(1);
        p.Mission(0);
        // The wolf stands one unit ahead, within reach of Grab. Walking while holding it keeps it
        // pinned at GrapTarget with its behaviour disabled, and Attack locks.
        var wolf = Near("Wolf", 0, 1);
        var grip = PlayerController.Instance.GrapTarget;
        p.Do("wait 0.02", "tap Grab", "stick 0 1", "wait 0.5", "stick 0 0", "wait 0.1");
        Assert.Equal(grip, wolf.transform.parent);
        Assert.Equal(grip.position, wolf.transform.position);
        Assert.False(wolf.enabled);
        Assert.Contains("Attack is not interactable", p.Do("tap Attack"));
        // A second Grab drops the wolf, re-enables it and unlocks Attack.
        p.Do("tap Grab");
        Assert.Null(wolf.transform.parent);
        Assert.True(wolf.enabled);
        Assert.DoesNotContain("not interactable", p.Do("tap Attack"));
        // The freed wolf falls back to the ground and fights again.
        float hp = Stats[StatType.health];
        // The dropped wolf lands back at y ≈ 0 within 3 s and hurts the player again.
        p.Do("wait 3");
        Assert.InRange(wolf.transform.position.y, -0.001f, 0.001f);
        Assert.True(Stats[StatType.health] < hp);
        p.Do("tap Grab");
        Assert.Equal(grip, wolf.transform.parent);
        // Release drops the wolf the same way, and also shows its health indicator again.
        p.Do("tap Release", "wait 1");
        Assert.Null(wolf.transform.parent);
        Assert.True(wolf.enabled && wolf.indicator.gameObject.activeSelf);
        Assert.InRange(wolf.transform.position.y, -0.001f, 0.001f);
        Assert.DoesNotContain("not interactable", p.Do("tap Attack"));
    }

    [Fact]
    public void J20_Feedback()
    {
        using var p = new Play();
        Random.InitState(1);
        p.Mission(0);
        var label = Engine.FindAnywhere("Label").GetComponent<Text>();
        // The free-roam label fades out: it is half transparent at 2.4 s and gone by 3.1 s.
        Assert.Contains("Label: Text \"Roam free\"", p.Do("look"));
        p.Do("wait 2.4");
        Assert.InRange(label.color.a, 0.3f, 0.7f);
        Assert.DoesNotContain("Label: Text", p.Do("wait 0.7", "look"));

        // The boar's bar fades in after it appears. The first hit makes the back fully opaque,
        // plays the hit sound and halves the value, with a "-30" popup.
        var boar = Near("Boar", 2, 2);
        var bar = boar.indicator;
        p.Do("wait 0.1");
        Assert.InRange(bar.sr_fill.color.a, 0.1f, 0.9f);
        var hit = p.Do("wait 0.3", "tap Attack");
        Assert.True(bar.sr_back.color.a >= 1f);
        Assert.Contains("Sound: hit", hit);
        Assert.True(Sounder.Instance.IsPlaying("hit"));
        Assert.Equal(0.5f, bar.value);
        var popup = Object.FindObjectOfType<InGamePopup>();
        Assert.Equal("-30", popup.text.text);
        // The popup rises about 0.5 in 0.5 s while it fades. The bar turns to face the camera on
        // the horizontal plane, and the popup is gone about 1.1 s after it appeared.
        float y = popup.transform.position.y;
        p.Do("wait 0.5");
        Assert.InRange(popup.transform.position.y - y, 0.4f, 0.6f);
        Assert.InRange(popup.text.color.a, 0.3f, 0.7f);
        var toCamera = PlayerController.Instance.camera.transform.position - bar.transform.position;
        toCamera.y = 0;
        Assert.True(Vector3.Dot(bar.transform.forward, toCamera.normalized) > 0.99f);
        p.Do("wait 0.6");
        Assert.False(popup.gameObject.activeSelf);
        // The second attack kills the boar, plays the die sound and fades its bar out.
        Assert.Contains("Sound: die", p.Do("tap Attack", "wait 0.4"));
        Assert.True(bar.sr_fill.color.a <= 0.01f);
    }

    // Endless sources stay in play: the bush feeds without a popup, the lake keeps the drink button.
    [Fact]
    public void EatEndlessSources()
    {
        // Mission 6 has an endless bush and a lake. Food and water start at 100 so their gains can
        // be measured.
        using var p = new Play("HigestLevel=6");
        p.Mission(6);
        Stats[StatType.hunger] = 100;
        Stats[StatType.water] = 100;
        // The bush at (-5, 0, 6) adds 5 food with no popup text.
        Play.Place("Player", -5, 0, 6);
        var bush = p.Do("wait 0.1", "tap Eat", "look");
        Assert.Contains("Sound: eat", bush);
        Assert.DoesNotContain("TextMesh", bush);
        Assert.InRange(Stats[StatType.hunger], 104, 105);
        // The lake at (-40, 0, -22) adds 50 water, and the Eat button keeps its drink sprite
        // afterwards.
        Play.Place("Player", -40, 0, -22);
        var lake = p.Do("wait 0.1", "tap Eat", "look");
        Assert.Contains("Sound: drink", lake);
        Assert.Contains("Eat: Image sprite=drink fill=1.00 color=RGBA(1.000, 1.000, 1.000, 1.000)", Play.Lines(lake));
        Assert.InRange(Stats[StatType.water], 149, 150);
    }
}
