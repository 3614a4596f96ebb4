/*
 * Checks loot and progression rules inside a freshly built run: drop rolls from the rarity tables,
 * shop purchases against the player's money, a health pickup coming to rest and healing, the
 * upgrade altar's offer, reroll and choice, skill purchases in branch order, and a shop restored
 * from a saved run. InRun, on the game thread, swaps the input manager's private player device for
 * a proxy whose pressed set each test fills, starts a new game and builds the first tileset's
 * level. It puts the real device back even when the test throws. The tests then drive objects with
 * explicit Update calls.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using ScourgeBringer;
using Xunit;

public class LootTests
{
    /// <summary>
    /// The player's device as a test holds it: the actions pressed now
    /// </summary>
    public class FakeInput : DispatchProxy
    {
        /// <summary>
        /// The actions reported as just pressed; only the tests add and clear entries, so an entry
        /// stays pressed across updates until cleared.
        /// </summary>
        internal readonly System.Collections.Generic.HashSet<OptionEntry> Pressed = new System.Collections.Generic.HashSet<OptionEntry>();

        /// <summary>
        /// Every interface call except IsActionPressed gets a default: zero for value-type results
        /// and null otherwise, so movement and held actions read as idle.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args) =>
            method.Name == "IsActionPressed" ? Pressed.Contains((OptionEntry)args[0])
            : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }

    /// <summary>
    /// A test on the game thread with the fake device in place, and a run's level built
    /// </summary>
    static void InRun(Action<FakeInput> test)
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            // The player device is a private instance field, so reflection swaps it; the saved
            // value goes back in finally so a failing test does not leave the proxy for others.
            var device = typeof(InputManager).GetField("_playerDevice", BindingFlags.NonPublic | BindingFlags.Instance);
            object real = device.GetValue(InputManager.Instance);
            // DispatchProxy.Create builds an IInputHandler whose calls all reach FakeInput.Invoke;
            // the cast through object gives the test its Pressed set.
            var input = DispatchProxy.Create<IInputHandler, FakeInput>();
            device.SetValue(InputManager.Instance, input);
            try
            {
                GameStates.Instance.SetNewGame(false);
                Level.Player = new Player();
                Level.Build(GameSettings.FirstTileset);
                test((FakeInput)(object)input);
            }
            finally
            {
                device.SetValue(InputManager.Instance, real);
            }
            return 0;
        });
    }

    /// <summary>
    /// Level.Rooms can hold empty slots, hence the null check; First throws if the level has no
    /// room of that type.
    /// </summary>
    static Room RoomOf(RoomType type) => Level.Rooms.Cast<Room>().First(room => room?.Type == type);

    [Fact]
    public void DropsRollFromTheRarityTablesWithAFixedSeed()
    {
        InRun(input =>
        {
            var settings = GameSettings.Instance;
            // Each roll makes its own Random with seed 5, so two calls return the same 2000 items,
            // showing the result depends only on the generator passed in.
            Func<DropItemType[]> roll = () => { var random = new ScourgeBringer.Random(5); return Enumerable.Range(0, 2000).Select(i => settings.GetDroppableItem(DropItemFamily.Health, false, random)).ToArray(); };
            var items = roll();
            Assert.Equal(items, roll());
            // Normal 70 %, rare 25 %; this table has no super rare item, so those rolls take any
            double normal = items.Count(item => settings.GetRarity((int)item, false) == DropRarity.Normal) / 2000.0;
            Assert.InRange(normal, 0.70, 0.80);
            // Every roll stays inside the health family's five item types.
            Assert.All(items, item => Assert.Contains(item, new[] { DropItemType.Plus1HP, DropItemType.Plus2HP, DropItemType.Plus3HP, DropItemType.Max1HP, DropItemType.Shield1 }));
        });
    }

    [Fact]
    public void TheShopSellsForItsPriceAndNotWithoutEnoughMoney()
    {
        InRun(input =>
        {
            var states = GameStates.Instance;
            // SpawnShop prepares the purchaseable drop for sale and gives it the Price used below.
            var drop = new Drop(DropItemType.Plus2HP, new Vector2(100, 200), DropState.Purchaseable);
            drop.SpawnShop();
            states.PlayerMoney = drop.Price - 1;
            // Touching the drop while Up is pressed is what buys it; Up stays in the set for both
            // updates.
            drop.IsTouchByPlayer = true;
            input.Pressed.Add(OptionEntry.Up);
            // With money one short of the price, nothing is bought and the money is untouched.
            drop.Update(0.5f, new Room().Collisions, new Drop[0]);
            Assert.False(drop.IsAcquired);
            Assert.Equal(drop.Price - 1, states.PlayerMoney);
            // With the price plus 5, the purchase goes through and takes exactly the price,
            // leaving 5.
            states.PlayerMoney = drop.Price + 5;
            drop.Update(0.5f, new Room().Collisions, new Drop[0]);
            Assert.True(drop.IsAcquired);
            Assert.Equal(5, states.PlayerMoney);
        });
    }

    [Fact]
    public void AnHPItemFallsIsPickedUpAndHealsUpToTheMaximumOnly()
    {
        InRun(input =>
        {
            var states = GameStates.Instance;
            // The help NPC's gift falls to rest, then the player stands at it
            var room = RoomOf(RoomType.Spawn);
            room.GenerateHelpDrops();
            var drop = room.Drops[0];
            // 240 frames of 1/60 s, four seconds, for the gift to fall and settle.
            for (int i = 0; i < 240; i++)
                room.Update(1 / 60f, 1 / 60f);
            var rest = drop.Position;
            // One more frame leaves the position unchanged, showing the drop is at rest.
            room.Update(1 / 60f, 1 / 60f);
            Assert.Equal(rest, drop.Position);
            // The index is the row just below the drop's bottom, (Y + ColliderRadius) /
            // ColliderSize, times the row width, plus the column X / ColliderSize; that cell must
            // be solid, so the drop rests on ground and not in the air.
            Assert.True(room.Collisions[((int)rest.Y + (int)Drop.ColliderRadius) / Room.ColliderSize * Room.RoomColliderWidth + (int)rest.X / Room.ColliderSize] != ColliderType.Empty);
            // One below the maximum, so the heal can be seen to stop at the maximum whatever the
            // item restores.
            states.PlayerHP = states.PlayerMaxHP - 1;
            // The player, moved onto the drop, updates first; the room update after it is where
            // the drop is checked as acquired.
            Level.Player.Collider.Position = drop.Position;
            Level.Player.Update(1 / 60f, room);
            room.Update(1 / 60f, 1 / 60f);
            Assert.True(drop.IsAcquired);
            Assert.Equal(states.PlayerMaxHP, states.PlayerHP);
        });
    }

    [Fact]
    public void TheAltarOffersUpgradesRerollsThemAndTheChosenOneActs()
    {
        InRun(input =>
        {
            var states = GameStates.Instance;
            // Up under the tower: the player floats to it and spins, the blood rises, the UI comes
            var room = RoomOf(RoomType.Upgrade);
            // Room.UpgradeTowerX places the player under the tower, at height 200.
            Level.Player.Collider.Position = new Vector2(Room.UpgradeTowerX, 200);
            input.Pressed.Add(OptionEntry.Up);
            // Up is pressed for the first frame only, since the set is cleared each pass; up to
            // 600 frames, ten seconds, are allowed for the tower to activate.
            for (int i = 0; i < 600 && room.UpgradeState != UpgradeTowerState.Activated; i++)
            {
                Level.Player.Update(1 / 60f, room);
                room.Update(1 / 60f, 1 / 60f);
                input.Pressed.Clear();
            }
            Assert.Equal(UpgradeTowerState.Activated, room.UpgradeState);
            // The offers the tower keeps
            var upgrades = GameThread.Field<UpgradeType[]>(room, "_upgrades");
            // ToArray takes a snapshot of the first offers, because upgrades is read again after
            // the reroll.
            var first = upgrades.ToArray();
            // Three different offers, not counting None slots.
            Assert.Equal(3, first.Distinct().Count(upgrade => upgrade != UpgradeType.None));
            // Dash rerolls, and none of the new offers may repeat an old one.
            input.Pressed.Add(OptionEntry.Dash);
            room.Update(0.016f, 0.016f);
            Assert.Empty(upgrades.Intersect(first));
            input.Pressed.Clear();
            // Filling every slot with Determinaton makes the choice known whichever slot is
            // selected; Jump then picks it.
            Array.Fill(upgrades, UpgradeType.Determinaton);
            int maxHP = states.PlayerMaxHP;
            input.Pressed.Add(OptionEntry.Jump);
            room.Update(0.016f, 0.016f);
            Assert.True(states.HasDeterminaton);
            // Taking Determinaton sets its flag and raises max HP by one, and the tower starts
            // deactivating.
            Assert.Equal(maxHP + 1, states.PlayerMaxHP);
            Assert.Equal(UpgradeTowerState.Deactivating, room.UpgradeState);
        });
    }

    [Fact]
    public void ASkillTakesItsPriceInSkillPointsAndOpensTheNextOfItsBranch()
    {
        InRun(input =>
        {
            var states = GameStates.Instance;
            var order = GameSettings.Instance.SkillOrder;
            // The first two skills of the order are removed so that both can be bought with 3
            // points.
            states.RemoveSkill(order[0]);
            states.RemoveSkill(order[1]);
            states.PlayerSkillPoints = 3;
            // Skill 1 cannot be bought before skill 0, even with points available.
            Assert.False(UIManager.Instance.BuySkill(1));
            Assert.True(UIManager.Instance.BuySkill(0));
            Assert.True(states.Skills.HasFlag(order[0]));
            // Skill 0's price comes out of the 3 points; buying skill 1 then leaves 0, so the two
            // prices add up to 3.
            Assert.Equal(3 - GameSettings.Instance.SkillPrices[0], states.PlayerSkillPoints);
            Assert.True(UIManager.Instance.BuySkill(1));
            Assert.Equal(0, states.PlayerSkillPoints);
        });
    }

    [Fact]
    public void AStoredRunsShopComesBackWithTheSameItems()
    {
        InRun(input =>
        {
            var shop = RoomOf(RoomType.Shop);
            // Maximum money, so buying drop 1 cannot fail for lack of funds.
            GameStates.Instance.PlayerMoney = GameSettings.MaxMoney;
            GameStates.Instance.PlayerHP = GameStates.Instance.PlayerMaxHP = 10;
            shop.Drops[1].IsTouchByPlayer = true;
            input.Pressed.Add(OptionEntry.Up);
            shop.Drops[1].Update(0.5f, shop.Collisions, shop.Drops);
            Assert.True(shop.Drops[1].IsAcquired);
            // Drop 1 is gone once bought, so the expected list holds only living drops, each as
            // its type, weapon flag and price.
            var items = shop.Drops.Where(drop => drop.IsAlive).Select(drop => (drop.Type, drop.IsWeapon, drop.Price)).ToArray();
            var stored = new MemoryStream();
            // The run is saved to memory, a new level replaces the current one, and then the save
            // is loaded and the level built again; the shop must match, without the bought item.
            new RunState().Save(new BinaryWriter(stored));
            Level.Build(GameSettings.FirstTileset);
            stored.Position = 0;
            new RunState().Load(new BinaryReader(stored), 0);
            Level.Build(GameSettings.FirstTileset);
            Assert.Equal(items, RoomOf(RoomType.Shop).Drops.Select(drop => (drop.Type, drop.IsWeapon, drop.Price)));
        });
    }
}
