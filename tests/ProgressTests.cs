/*
 * Tests that GameStates progress survives the save file and drives the title screen, run
 * continuation, the level walk, boss flags, achievements and the bestiary. Each test first calls
 * GameThread.EnsureLoaded or EnsureTitle, then runs its body on the game thread through
 * GameThread.Invoke, which takes a function, so each body ends by returning 0. GameStates is one
 * shared instance that every test reads and writes through States. Most tests therefore begin with
 * WipeSave, and some wipe again at the end so their gains don't reach later tests. EnterMainMenu
 * puts the title past its prompt so that the caller's next InputSelect acts on the main menu.
 */
using System.Collections;
using System.IO;
using System.Reflection;
using ScourgeBringer;
using Xunit;

public class ProgressTests
{
    /// <summary>
    /// Reads GameStates.Instance on every access, so after LoadStates it gives whatever instance
    /// the load installed. The first test relies on this to tell the saved object from the loaded
    /// one.
    /// </summary>
    static GameStates States => GameStates.Instance;

    /// <summary>
    /// The file that SaveStates writes and LoadStates reads.
    /// </summary>
    static string SavePath => SaveDirectoryHelper.Instance.GetInvariantUserDirectoryPath("0.sav");

    /// <summary>
    /// The title past its prompt, on the main menu
    /// </summary>
    static void EnterMainMenu()
    {
        // Reset returns the title to its prompt, the select goes past it, and one 0.016 s update
        // lets the screen take the press before the caller's own InputSelect.
        TitleScreenManager.Instance.Reset();
        TitleScreenManager.Instance.InputSelect(false);
        TitleScreenManager.Instance.Update(0.016f, true);
    }

    [Fact]
    public void FirstStartWritesProgressThatLoadsBackEqualFieldsAtZeroIncluded()
    {
        // EnsureLoaded alone must already have written the save file; that is the first start this
        // test checks.
        GameThread.EnsureLoaded();
        Assert.True(File.Exists(SavePath));
        GameThread.Invoke(() =>
        {
            // Keeps the instance the changes go into. LoadStates installs another, so the
            // comparisons below check the file round trip and not one object against itself.
            var saved = States;
            saved.PlayerHP = 5;
            saved.PlayerMoney = 77;
            saved.SetHasReachedTheHub();
            // Fields whose starting value is not zero, set to zero
            foreach (var name in new[] { "_seed", "_highConfidenceCombo", "_cursedUpgradeTileset", "_gamesSinceLastHelp", "_currentEnding" })
                typeof(GameStates).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(saved, 0);
            // Writes the save, and the load right after reads it back into a new instance.
            saved.SaveStates(false, false);
            saved.LoadStates(false);
            Assert.NotSame(saved, States);
            // Compares every non-public instance field that isn't marked ProtoIgnore, so a stored
            // field that fails to round-trip fails the test under its own name. The structural
            // comparer compares arrays element by element instead of by reference.
            foreach (var field in typeof(GameStates).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (field.GetCustomAttribute<ProtoBuf.ProtoIgnoreAttribute>() == null)
                    Assert.True(StructuralComparisons.StructuralEqualityComparer.Equals(field.GetValue(saved), field.GetValue(States)), field.Name);
            // The loaded state is expected to carry no persistent blessing after this round trip.
            Assert.True(States.HasPersistantBlessing == false);
            // Loading writes back what it read, not its caller's state; a save with its backup
            // writes the main file as well
            saved.PlayerMoney = 1;
            // Trace: money was set to 1 only on the old object. If its load wrote that state back,
            // the file would hold 1. The next load reads 77, so the load did not write back the
            // caller's state.
            saved.LoadStates(false);
            States.LoadStates(false);
            Assert.Equal(77, States.PlayerMoney);
            States.PlayerMoney = 9;
            // The second argument is true here. The load after it reading 9 shows that the main
            // file was written, not only its backup.
            States.SaveStates(false, true);
            States.LoadStates(false);
            Assert.Equal(9, States.PlayerMoney);
            return 0;
        });
    }

    [Fact]
    public void AFileOfAnotherFormatVersionReadsAsOutdatedAndTheTitleAsks()
    {
        GameThread.EnsureTitle();
        GameThread.Invoke(() =>
        {
            // Four bytes that are not a save of this format, so LoadStates must flag the progress
            // as outdated.
            File.WriteAllBytes(SavePath, new byte[] { 28, 1, 2, 3 });
            States.LoadStates(false);
            Assert.True(States.IsOutdated);
            // Nothing is written over it until the title's prompt is answered
            States.SaveStates(false, false);
            // The first byte is still the 28 written above, so SaveStates wrote nothing while
            // IsOutdated was set.
            Assert.Equal(28, File.ReadAllBytes(SavePath)[0]);
            EnterMainMenu();
            // The first select on the main menu answers the outdated prompt. The test expects no
            // new-game request, IsOutdated cleared, and the file rewritten with 31 as its first
            // byte instead of 28.
            TitleScreenManager.Instance.InputSelect(false);
            Assert.False(TitleScreenManager.Instance.ResquestNewGame);
            Assert.False(States.IsOutdated);
            Assert.Equal(31, File.ReadAllBytes(SavePath)[0]);
            return 0;
        });
    }

    [Fact]
    public void AStoredRunContinuesFromTheTitleWithItsStateAndRandomSequence()
    {
        GameThread.EnsureTitle();
        GameThread.Invoke(() =>
        {
            States.WipeSave();
            // Marked as read so the title's select goes straight to the run. In the new-game test
            // below, an unread notice holds back the first select.
            States.SetHasReadDifficultyNotice();
            States.SetNewGame(false);
            // Before world 1 (the tutorial or the hub) no run is kept; in world 1's first stage it is
            States.StoreRunState();
            Assert.False(States.HasRunState);
            // Walks from tileset -1 to 0, world 1's first stage, where StoreRunState keeps a run.
            States.ToNextLevel(false);
            States.PlayerHP = 3;
            States.PlayerMoney = 120;
            // Advances the main random sequence once before storing, so the stored run must hold a
            // moved position in the sequence and not just a fresh one.
            Randomizer.Instance.Main.Next(10);
            States.StoreRunState();
            States.SaveStates(true, false);
            // The next two draws after storing are the values a continued run must repeat.
            var expected = new[] { Randomizer.Instance.Main.Next(1000), Randomizer.Instance.Main.Next(1000) };

            // As at the next start: progress read from the file, then Continue on the title
            States.LoadStates(false);
            Assert.True(States.HasRunState);
            EnterMainMenu();
            TitleScreenManager.Instance.InputSelect(false);
            // Continue requests gameplay, and the Reset that follows applies the stored run. The
            // test expects tileset 0, 3 HP and 120 money back, with HasRunState cleared once the
            // run is taken up.
            Assert.True(TitleScreenManager.Instance.ResquestNewGame);
            TitleScreenManager.Instance.Reset();
            Assert.Equal((0, 3, 120, false), (States.Tileset, States.PlayerHP, States.PlayerMoney, States.HasRunState));
            Assert.Equal(expected, new[] { Randomizer.Instance.Main.Next(1000), Randomizer.Instance.Main.Next(1000) });
            return 0;
        });
    }

    [Fact]
    public void ANewGameAsksTheDifficultyNoticeOnceThenStartsBeforeTheFirstWorld()
    {
        GameThread.EnsureTitle();
        GameThread.Invoke(() =>
        {
            States.WipeSave();
            // A skill stays from run to run, a drop's super slashes don't
            States.GiveSkill(SkillType.DyingHard);
            States.PlayerSpecialSlash = 5;
            // On a wiped save, the first select on the main menu stops at the difficulty notice,
            // so no new game is requested yet.
            EnterMainMenu();
            TitleScreenManager.Instance.InputSelect(false);
            Assert.False(TitleScreenManager.Instance.ResquestNewGame);
            UserPreferences.Instance.ReplayIntro = ReplayIntroType.Never;
            // The second select gets past the notice, marks it as read and requests the new game.
            TitleScreenManager.Instance.InputSelect(false);
            Assert.True(States.HasReadDifficultyNotice);
            Assert.True(TitleScreenManager.Instance.ResquestNewGame);
            TitleScreenManager.Instance.Reset();
            // Puts the shared preference back to Once so later tests see the value it started
            // with.
            UserPreferences.Instance.ReplayIntro = ReplayIntroType.Once;
            // A new game starts before the first world at tileset -1, with HP at its maximum, and
            // drops the 5 super slashes. The skill given above is not reset.
            Assert.Equal((-1, DataManager.ComputeMaxHP(2), DataManager.ComputeMaxHP(2), 0), (States.Tileset, States.PlayerHP, States.PlayerMaxHP, States.PlayerSpecialSlash));
            // Wipes again so the skill given here doesn't carry into other tests.
            States.WipeSave();
            return 0;
        });
    }

    [Fact]
    public void ToNextLevelWalksTheTilesetsInOrderAndWrapsAfterTheLast()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            States.WipeSave();
            States.SetNewGame(false);
            var walk = new System.Collections.Generic.List<int> { States.Tileset };
            // Trace from -1: five plain steps give 0, 1, 2, 3, 4. The first hub step jumps from 4
            // to 8, the second from 8 to 10, and the last plain step gives 11.
            foreach (bool toHub in new[] { false, false, false, false, false, true, true, false })
            {
                States.ToNextLevel(toHub);
                walk.Add(States.Tileset);
            }
            Assert.Equal(new[] { -1, 0, 1, 2, 3, 4, 8, 10, 11 }, walk);
            // Steps up to tileset 23; one more step must wrap around to 0.
            while (States.Tileset != 23)
                States.ToNextLevel(false);
            States.ToNextLevel(false);
            Assert.Equal(0, States.Tileset);
            return 0;
        });
    }

    [Fact]
    public void AFreshSaveHasNotBeatenTheGameNorDoStoredRunsUntilAnEnding()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            States.WipeSave();
            States.SetNewGame(false);
            // Right after a new game the tileset is -1, before world 1, so nothing is stored and
            // no boss is beaten.
            States.StoreRunState();
            Assert.False(States.HasBeatFirstBoss || States.HasBeatSixthBoss);
            // Stages walk past 12 up to the last world, its five bosses before it beaten
            for (int i = 0; i < 21; i++)
                States.ToNextLevel(false);
            States.StoreRunState();
            // Twenty-one steps from -1 end at 20. The fifth boss counts as beaten on the way, but
            // the sixth only counts once an ending is set.
            Assert.Equal((20, true, false), (States.Tileset, States.HasBeatFifthBoss, States.HasBeatSixthBoss));
            States.SetEnding(EndingType.A);
            Assert.True(States.HasBeatSixthBoss);
            States.WipeSave();
            return 0;
        });
    }

    [Fact]
    public void LeavingAStageOfAWorldBeatsThatWorldsBossOnly()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            States.WipeSave();
            States.SetNewGame(false);
            // The first step only leaves -1 for world 1's first stage, so no boss is beaten yet.
            States.ToNextLevel(false);
            Assert.False(States.HasBeatFirstBoss);
            States.ToNextLevel(false);
            // The second step leaves a world 1 stage: the first boss counts as beaten and the
            // second doesn't, and World2Difficulty becomes 1.
            Assert.Equal((true, false, 1), (States.HasBeatFirstBoss, States.HasBeatSecondBoss, States.World2Difficulty));
            return 0;
        });
    }

    [Fact]
    public void AnAchievementsConditionMetUnlocksItOnce()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            States.WipeSave();
            // The private queue of achievements waiting to be shown, read by reflection and
            // checked again after the updates below.
            var queued = GameThread.Field<bool[]>(AchievementHelper.Instance, "_queuedAchievements");
            States.SetEnding(EndingType.Secret);
            // Saving is where the ending's achievement is checked: it becomes acquired and is
            // queued for display.
            States.SaveStates(false, false);
            Assert.True(States.AcquiredAchievements[(int)Achievement.Secret]);
            Assert.True(queued[(int)Achievement.Secret]);
            // Toasts shown in turn take it; the condition checked again queues nothing more
            for (int i = 0; queued[(int)Achievement.Secret] && i < 2 * (int)Achievement.COUNT; i++)
                AchievementHelper.Instance.Update(3.1f);
            // Saving checks the conditions again; an achievement already acquired must not be
            // queued a second time.
            States.SaveStates(false, false);
            Assert.False(queued[(int)Achievement.Secret]);
            return 0;
        });
    }

    [Fact]
    public void ABestiaryKillStaysAKill()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            States.WipeSave();
            States.RegisterToBestiary(EnemySize.Medium, 1, BestiaryState.Full);
            // A later Partial record must not downgrade the Full one before it.
            States.RegisterToBestiary(EnemySize.Medium, 1, BestiaryState.Partial);
            Assert.Equal(BestiaryState.Full, States.BestiaryMediumEnemies[1]);
            // One Full entry out of 15 shows as "1/15".
            Assert.Equal("1/15", States.BestiaryProgressStr);
            return 0;
        });
    }

    [Fact]
    public void EveryBestiaryEntryKilledGrantsBestiaryCollectorAtTheLastKill()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            States.WipeSave();
            // Walks every id of the four sizes, each up to its type's MaxEnemy count.
            foreach (var (size, count) in new[] { (EnemySize.Small, (int)SmallEnemyType.MaxEnemy), (EnemySize.Medium, (int)MediumEnemyType.MaxEnemy), (EnemySize.Large, (int)LargeEnemyType.MaxEnemy), (EnemySize.Boss, (int)BossEnemyType.MaxEnemy) })
                for (int id = 0; id < count; id++)
                {
                    // Checked before each registration, so the achievement must appear only after
                    // the very last entry is Full.
                    Assert.False(States.AcquiredAchievements[(int)Achievement.BestiaryCollector]);
                    States.RegisterToBestiary(size, id, BestiaryState.Full);
                }
            Assert.True(States.AcquiredAchievements[(int)Achievement.BestiaryCollector]);
            States.WipeSave();
            return 0;
        });
    }
}
