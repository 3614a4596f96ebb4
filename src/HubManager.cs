using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    /// <summary>
    /// What holds the gameplay besides the pause: the dialog box, the hub's screens (skill tree,
    /// computer, roots) and the stela and sink messages waiting for an answer; and what the NPCs,
    /// computers, stelas and sinks do when the player uses them
    /// </summary>
    sealed class HubManager
    {
        #region singleton

        static HubManager _instance;

        [MethodImpl(MethodImplOptions.NoInlining)]
        HubManager()
        {
        }

        /// <summary>
        /// Gets the unique instance of hub manager
        /// </summary>
        public static HubManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_instance == null)
                    _instance = new HubManager();

                return _instance;
            }
        }
        #endregion

        static readonly Random _random = new Random();

        /// <summary>
        /// The hub screen open, named as the pause menu entry that opens it; null when none is
        /// </summary>
        public StaticTextType? Screen { get; private set; }

        /// <summary>
        /// A stela's or a sink's message waits for its answer
        /// </summary>
        static bool IsAsking
        {
            get
            {
                var ui = UIManager.Instance;
                return ui.IsMessageVisible && !ui.IsMessageUIFadingOut && ui.MessageUIType >= MessageUIType.StellaCoded;
            }
        }

        /// <summary>
        /// The gameplay waits for a dialog, a hub screen or an answer
        /// </summary>
        public bool IsOpen => Screen != null || DialogManager.Instance.IsOpen || IsAsking;

        /// <summary>
        /// The hub's screens the pause menu offers in the hub
        /// </summary>
        public IEnumerable<StaticTextType> PauseEntries
        {
            get
            {
                if (Level.CurrentRoom?.Type != RoomType.Hub)
                    yield break;
                yield return StaticTextType.Skilltree;
                if (GameStates.Instance.HasInstalledComputer)
                    yield return StaticTextType.Computer;
                if (GameStates.Instance.IsPostGame)
                    yield return StaticTextType.Roots;
            }
        }

        /// <summary>
        /// Closes everything, as a new gameplay screen begins
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            Screen = null;
            DialogManager.Instance.Close();
        }

        /// <summary>
        /// Opens a hub screen: Skilltree, Computer or Roots
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Open(StaticTextType screen)
        {
            Screen = screen;
            var ui = UIManager.Instance;
            var input = InputManager.Instance.PlayerDevice;
            if (screen == StaticTextType.Computer)
            {
                SoundManager.PlayLevelSound(SoundEvent.ComputerOpen);
                GameStates.Instance.SetHasUsedComputer();
                ui.ResetLogsUI();
            }
            else if (screen == StaticTextType.Roots)
            {
                SoundManager.PlayLevelSound(SoundEvent.SkillTreeRootOpen);
                ui.ResetRootUI(input.IsActionDown(OptionEntry.Up), input.IsActionDown(OptionEntry.Down), input.IsActionDown(OptionEntry.Left),
                    input.IsActionDown(OptionEntry.Right), input.IsActionDown(OptionEntry.Jump), false);
            }
            else
            {
                SoundManager.PlayLevelSound(SoundEvent.SkillTreeOpen);
                ui.ResetSkillUI();
            }
        }

        /// <summary>
        /// Closes the hub screen
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            SoundManager.PlayLevelSound(Screen == StaticTextType.Computer ? SoundEvent.ComputerClose : Screen == StaticTextType.Roots ? SoundEvent.SkillTreeRootClose : SoundEvent.SkillTreeClose);
            Screen = null;
        }

        /// <summary>
        /// Updates the dialog and takes the answer to a stela's or a sink's message
        /// </summary>
        /// <returns>The gameplay waits</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Update(float gameTime)
        {
            bool open = IsOpen;
            DialogManager.Instance.Update(gameTime);
            var input = InputManager.Instance.PlayerDevice;
            if (IsAsking && !DialogManager.Instance.IsOpen && input != null && (input.IsActionPressed(OptionEntry.Jump) || input.IsActionPressed(OptionEntry.Dash)))
                Answer(input.IsActionPressed(OptionEntry.Jump));
            return open;
        }

        /// <summary>
        /// A coded stela read through shows its message and counts as found; a sink poured into
        /// takes the player's money and, once full, gives the player's HP back
        /// </summary>
        void Answer(bool yes)
        {
            var ui = UIManager.Instance;
            var states = GameStates.Instance;
            var type = ui.MessageUIType;
            if (yes && type == MessageUIType.StellaCoded)
            {
                var stela = Level.CurrentRoom.StelaType;
                states.SetStelaFound(stela);
                ui.PopMessageUI(stela);
            }
            else if (yes && type == MessageUIType.SinkMessage)
            {
                states.AddToSink(states.PlayerMoney);
                states.PlayerMoney = 0;
                bool full = states.CurrentSinkValue >= states.SinkRequirement;
                if (full)
                {
                    states.PlayerHP = states.PlayerMaxHP;
                    states.ResetSink();
                }
                ui.PopMessageUI(full ? MessageUIType.SinkMessageChoiceA : MessageUIType.SinkMessageChoiceB);
            }
            else
                ui.ForceUnavailable();
        }

        /// <summary>
        /// Draws the hub screen and the dialog box over the gameplay
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch)
        {
            if (Screen != null)
                UIManager.Instance.DrawHubUI(spriteBatch);
            DialogManager.Instance.Draw(spriteBatch);
        }

        /// <summary>
        /// A room entered: on the first run the drone tells of the first level as it arrives, of its
        /// mini-boss room and, once, of the boss door; the hub is reached, with its music and its bells
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnterRoom(Room room)
        {
            var states = GameStates.Instance;
            bool firstLevel = states.Tileset == 0 && !states.HasReachedHub;
            if (room.Type == RoomType.PreBoss && !states.HasReachedBossDoor)
                DialogManager.Instance.Open(DialogConversation.TutorialBossDoor);
            else if (firstLevel && room.Type == RoomType.Spawn && states.CurrentStatsExploredRooms == 1)
                DialogManager.Instance.Open(DialogConversation.TutorialArriving);
            else if (firstLevel && room.Type == RoomType.MiniBoss && !states.HasBeatMiniBoss)
                DialogManager.Instance.Open(DialogConversation.TutorialMiniBoss);
            if (room.Type != RoomType.Hub)
                return;
            GameStates.Instance.SetHasReachedTheHub();
            Level.PlayMusic(SoundEvent.MusicHub);
            room.InitHubBells();
        }

        /// <summary>
        /// Talks to an NPC
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Talk(NPCType npc)
        {
            DialogManager.Instance.Open(Conversation(npc));
        }

        /// <summary>
        /// What an NPC says: its first meeting, then each news once, in order, then its everyday
        /// lines; the hub's NPC gives its boss tips before the boss door, and snores while asleep
        /// </summary>
        public static DialogConversation Conversation(NPCType npc)
        {
            var s = GameStates.Instance;
            switch (npc)
            {
                case NPCType.Help:
                    return !s.HasFirstTalkedToHelp ? DialogConversation.HelpFirstMeeting
                        : (s.CanHelpNPCTalk ? DialogConversation.HelpGiveAway1 : DialogConversation.HelpRandom1) + _random.Next(5);
                case NPCType.Merchant:
                    if (!s.CanMerchantNPCTalk)
                        return DialogConversation.MerchantSubstitueIntro;
                    if (s.HasFirstTalkedToHelp && !s.HasTalkedToMerchantAboutHelp)
                        return DialogConversation.MerchantMeetHelp;
                    return !s.HasFirstTalkedToMerchant ? DialogConversation.MerchantIntro : DialogConversation.MerchantRandom1 + _random.Next(9);
                case NPCType.Merchant2:
                    return !s.HasFirstTalkedToMerchant2 ? DialogConversation.Merchant2Intro : DialogConversation.Merchant2Random1 + _random.Next(6);
                case NPCType.Merchant3:
                    return !s.HasFirstTalkedToMerchant3 ? DialogConversation.Merchant3Intro : DialogConversation.Merchant3Random1 + _random.Next(6);
            }
            if (!s.CanHubNPCTalk)
                return DialogConversation.HubSleeping1 + _random.Next(5);
            if (Level.CurrentRoom?.Type == RoomType.PreBoss)
                return DialogConversation.HubBoss1 + Math.Clamp(s.Tileset / Level.StagesPerWorld, 0, 4);
            var news = new (bool Now, DialogConversation Conversation)[] {
                (!s.HasFirstTalkedToHub, DialogConversation.HubFirstMeeting),
                (s.CanFirstRevive && !s.HasFirstRevived, DialogConversation.HubFirstRevive),
                (s.HasAcquiredComputer && !s.HasInstalledComputer, DialogConversation.HubAcquiredComputer),
                (s.HasInstalledComputer && !s.HasReadComputerInstruction, DialogConversation.HubInstalledComputer),
                (s.HasReadComputerInstruction && !s.HasUsedComputer, DialogConversation.HubUseComputer),
                (!s.HasReadTreeExplaination, DialogConversation.HubTreeExplain),
                (s.StelaTalked < s.StelaFound, DialogConversation.HubStella1 + Math.Min(s.StelaTalked, 4)),
                (s.CanBoss1Tips, DialogConversation.HubBoss1),
                (s.CanBoss2Tips && s.HasBeatFirstBoss, DialogConversation.HubBoss2),
                (s.CanBoss3Tips && s.HasBeatSecondBoss, DialogConversation.HubBoss3),
                (s.CanBoss4Tips && s.HasBeatThirdBoss, DialogConversation.HubBoss4),
                (s.CanBoss5Tips && s.HasBeatFourthBoss, DialogConversation.HubBoss5),
                (s.CanWorld2Tips && !s.HasTalkedToHubAboutWorld2, DialogConversation.HubWorld2),
                (s.CanWorld3Tips && !s.HasTalkedToHubAboutWorld3, DialogConversation.HubWorld3),
                (s.CanWorld4Tips && !s.HasTalkedToHubAboutWorld4, DialogConversation.HubWorld4),
                (s.CanWorld5Tips && !s.HasTalkedToHubAboutWorld5, DialogConversation.HubWorld5),
                (s.CanWorld6Tips && !s.HasTalkedToHubAboutWorld6, DialogConversation.HubWorld6),
                (s.HasFirstTalkedToHelp && !s.HasTalkedToHubAboutHelp, DialogConversation.HubMeetHelp),
                (s.HasFirstTalkedToMerchant && !s.HasTalkedToHubAboutMerchant, DialogConversation.HubMeetGreed),
                (s.CanTalkAboutCancel, DialogConversation.HubCancel) };
            foreach (var item in news)
                if (item.Now)
                    return item.Conversation;
            // Its thoughts, or come again
            return DialogConversation.HubThinking + _random.Next(5);
        }

        /// <summary>
        /// The hub's computer opens its screen; a world's computer gives the first expedition log
        /// not found yet, told by the drone, then goes off
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UseComputer(Room room)
        {
            if (room.Type == RoomType.Hub)
            {
                Open(StaticTextType.Computer);
                return;
            }
            var states = GameStates.Instance;
            int log = 0;
            while (log < LogCount && states.Logs.HasFlag((LogEntry)(1u << log)))
                log++;
            room.RemoveComputer();
            if (log == LogCount)
                return;
            DialogManager.Instance.Open(states.HasAcquiredComputer ? DialogConversation.ExpeditionLog1 + log : DialogConversation.ExpeditionFirstTime);
            states.GiveLog((LogEntry)(1u << log));
        }

        /// <summary>
        /// A stela shows its message once found; before, its coded one
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadStela(Room room)
        {
            var stela = room.StelaType;
            UIManager.Instance.PopMessageUI(GameStates.Instance.IsStelaFound(stela) ? stela : MessageUIType.StellaCoded);
        }

        /// <summary>
        /// Expedition logs, one per LogEntry bit below the world finals
        /// </summary>
        public const int LogCount = 15;

        /// <summary>
        /// The rows of a computer page, as GameStates holds them: the menu with each page's
        /// progress, the logs found (locked ones untitled), the bestiary's enemies met (the others
        /// not found), the achievements acquired or locked, the stats
        /// </summary>
        public static string[] ComputerRows(LogsUIState page)
        {
            var states = GameStates.Instance;
            var language = LanguageManager.Instance;
            var rows = new List<string>();
            switch (page)
            {
                case LogsUIState.ExpeditionLogs:
                    for (int i = 0; i < LogCount; i++)
                        rows.Add(language.Get(states.Logs.HasFlag((LogEntry)(1u << i)) ? DialogsString.Expedition_1_Title + i : DialogsString.Expedition_Locked_Title));
                    break;
                case LogsUIState.Bestiary:
                    for (int i = 0; i < BestiaryPageEntry.Count; i++)
                    {
                        var entry = new BestiaryPageEntry(i);
                        rows.Add(entry.State == BestiaryState.None ? language.Get(GameplayString.Computer_NOTFOUND_TITLE)
                            : language.Get(entry.Name) + (entry.State == BestiaryState.Partial ? " " + language.Get(GameplayString.Computer_BESTIARY_PARTIAL) : ""));
                    }
                    break;
                case LogsUIState.Achievements:
                    for (var id = Achievement.SB_ACHIEVEMENT_1; id <= Achievement.SB_ACHIEVEMENT_42; id++)
                        rows.Add(states.AcquiredAchievements[(int)id] ? language.Get(PlatformsString.ACHIEVEMENTS_NAME_1 + 2 * (int)id)
                            : language.Get(GameplayString.Achievement_LOCKED));
                    break;
                case LogsUIState.Stats:
                    rows.Add(language.Get(GameplayString.Stats_ATTEMPTS) + " " + states.TotalAttempts);
                    rows.Add(language.Get(GameplayString.Stats_ENEMIES) + " " + states.TotalEnemies);
                    rows.Add(language.Get(GameplayString.Gameover_JUDGES) + " " + states.TotalJudges);
                    rows.Add(language.Get(GameplayString.Gameover_BLOOD) + " " + states.TotalMoney);
                    rows.Add(language.Get(GameplayString.Gameover_ROOMS) + " " + states.TotalExploredRooms);
                    break;
                default:
                    rows.Add(language.Get(GameplayString.Computer_EXPEDITIONLOGS) + " " + states.LogProgressStr);
                    rows.Add(language.Get(GameplayString.Computer_BESTIARY) + " " + states.BestiaryProgressStr);
                    rows.Add(language.Get(GameplayString.Computer_ACHIEVEMENTS) + " " + states.AchievementsProgressStr);
                    rows.Add(language.Get(GameplayString.Computer_STATS));
                    break;
            }
            return rows.ToArray();
        }
    }
}
