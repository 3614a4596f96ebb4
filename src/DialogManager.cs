using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
    /// <summary>
    /// The dialog box: the lines of a conversation one after the other, typed out beside the
    /// speaker's portrait with the speaker's voice; closing it sets the flag the conversation
    /// stands for
    /// </summary>
    sealed class DialogManager
    {
        #region singleton

        static DialogManager _instance;

        [MethodImpl(MethodImplOptions.NoInlining)]
        DialogManager()
        {
        }

        /// <summary>
        /// Gets the unique instance of dialog manager
        /// </summary>
        public static DialogManager Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_instance == null)
                    _instance = new DialogManager();

                return _instance;
            }
        }
        #endregion

        /// <summary>
        /// Common texture of the box (224 x 48 at 0,0), the portraits (32 x 32 side by side at 0,48,
        /// one per DialogPortrait) and the tutorial panels (96 x 32 at 0,80)
        /// </summary>
        public const int TextureId = 9;
        public const int BoxWidth = 224;
        public const int BoxHeight = 48;
        public const int PortraitSize = 32;

        /// <summary>
        /// Time between two typed characters, each with the speaker's voice
        /// </summary>
        const float _charTime = 0.025f;

        /// <summary>
        /// Each conversation's lines, in DialogConversation order: its first key in DialogsString and
        /// the count of keys from there
        /// </summary>
        static readonly (DialogsString First, int Count)[] _lines = Lines();

        /// <summary>
        /// Portrait, voice and name of each DialogType
        /// </summary>
        static readonly (DialogPortrait Portrait, SoundEvent Voice, DialogsString Name)[] _speakers = {
            (DialogPortrait.Merchant, SoundEvent.DialogueMerchant, DialogsString.Merchant_NPC_Name),
            (DialogPortrait.HubDude, SoundEvent.DialogueCosy, DialogsString.Hub_NPC_Name),
            (DialogPortrait.Drone, SoundEvent.DialogueLog, DialogsString.Tutorial_NPC_Name),
            (DialogPortrait.Help, SoundEvent.DialoguePeppy, DialogsString.Help_NPC_Name),
            (DialogPortrait.Merchant2, SoundEvent.DialogueMerchant2, DialogsString.Merchant2_NPC_Name),
            (DialogPortrait.Merchant3, SoundEvent.DialogueMerchant3, DialogsString.Merchant3_NPC_Name) };

        DialogConversation _conversation;
        DialogType _type;
        int _line;
        float _currentLineTime;
        float _currentCharTime;

        static (DialogsString, int)[] Lines()
        {
            var lines = new List<(DialogsString, int)>();
            // Conversations whose lines follow each other in DialogsString, each with its count
            void Runs(DialogsString first, params int[] counts)
            {
                foreach (int count in counts)
                {
                    lines.Add((first, count));
                    first += count;
                }
            }
            Runs(DialogsString.Merchant_INTRO1, 6, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            Runs(DialogsString.Hub_FirtMeeting1, 5, 1);
            Runs(DialogsString.Hub_Thinking, 1, 1, 1, 1, 1);
            Runs(DialogsString.Hub_MeetGreed1, 3, 1, 1, 1, 1, 1);
            Runs(DialogsString.Tutorial_Entrance, 1, 1, 1, 2, 1, 2, 1, 2);
            Runs(DialogsString.Tutorial_Arriving, 1, 1, 1, 1);
            Runs(DialogsString.Hub_FirstRevive_1, 3, 4, 3);
            // The computer in use has no line of its own: the last of its installation
            Runs(DialogsString.Hub_InstalledComputer_3, 1);
            Runs(DialogsString.Hub_Boss1_1, 2, 2, 2, 2, 3);
            // The short meetings go from the fourth line on; the speed run ones take the other ending
            Runs(DialogsString.Help_FirstMeeting1, 6);
            Runs(DialogsString.Help_FirstMeeting4, 3);
            Runs(DialogsString.Help_FirstMeetingAlt4, 4);
            Runs(DialogsString.Help_FirstMeetingAlt6, 2);
            Runs(DialogsString.Help_GiveAway1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1);
            Runs(DialogsString.Hub_TalkedToHelp1, 2, 1, 1);
            Runs(DialogsString.Expedition_1_1, 4, 4, 2, 2, 5, 2, 2, 1, 2, 3, 1, 1, 1, 2, 1);
            Runs(DialogsString.Hub_NoGreed1, 2, 2, 4, 2, 4, 4, 2, 2, 2, 2, 2);
            Runs(DialogsString.Merchant2_Random1, 1, 1, 1, 1, 1, 1);
            Runs(DialogsString.Merchant3_Random1, 1, 1, 1, 1, 1, 1);
            Runs(DialogsString.Merchant2_Intro1, 5);
            Runs(DialogsString.Merchant3_Intro1, 6);
            Runs(DialogsString.MerchantSubstitute_Intro, 1);
            Runs(DialogsString.Help_AboutGreed1, 2);
            Runs(DialogsString.Hub_Stela1_1, 2, 1, 1, 2, 3, 6, 1, 3);
            Runs(DialogsString.Hub_Cancel, 1);
            return lines.ToArray();
        }

        /// <summary>
        /// A conversation is up
        /// </summary>
        public bool IsOpen { get; private set; }

        /// <summary>
        /// Who speaks a conversation, from its name: drone for the tutorial and the expedition logs
        /// </summary>
        static DialogType Speaker(DialogConversation conversation)
        {
            string name = conversation.ToString();
            if (name.StartsWith("Merchant2")) return DialogType.Merchant2;
            if (name.StartsWith("Merchant3")) return DialogType.Merchant3;
            if (name.StartsWith("Merchant")) return DialogType.Merchant;
            if (name.StartsWith("Hub")) return DialogType.Hub;
            return name.StartsWith("Help") ? DialogType.Help : DialogType.Drone;
        }

        /// <summary>
        /// Opens a conversation at its first line
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Open(DialogConversation conversation)
        {
            _conversation = conversation;
            _type = Speaker(conversation);
            _line = 0;
            _currentLineTime = _currentCharTime = 0f;
            IsOpen = true;
            SoundManager.PlayLevelSound(SoundEvent.DialogueBoxAppear);
        }

        /// <summary>
        /// Closes the conversation unheard: no flag
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            IsOpen = false;
        }

        /// <summary>
        /// The line's text and how much of it is typed
        /// </summary>
        string Text => LanguageManager.Instance.Get(_lines[(int)_conversation].First + _line);

        bool IsTyping => _currentLineTime < Text.Length * _charTime;

        /// <summary>
        /// Input received to go on: the whole line while it types, else the next line, or the end
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Proceed()
        {
            if (!IsOpen)
                return;
            if (IsTyping)
            {
                _currentLineTime = Text.Length * _charTime;
                return;
            }
            _currentLineTime = 0f;
            if (++_line < _lines[(int)_conversation].Count)
                return;
            IsOpen = false;
            SoundManager.PlayLevelSound(SoundEvent.DialogueBoxDisappear);
            SetFlag(_conversation);
        }

        /// <summary>
        /// Types the line, and goes on with the jump, slash or up press
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(float gameTime)
        {
            if (!IsOpen)
                return;
            if (IsTyping)
                for (_currentCharTime += gameTime; _currentCharTime >= _charTime; _currentCharTime -= _charTime)
                    SoundManager.PlayLevelSound(_speakers[(int)_type].Voice);
            _currentLineTime += gameTime;
            var input = InputManager.Instance.PlayerDevice;
            if (input != null && (input.IsActionPressed(OptionEntry.Jump) || input.IsActionPressed(OptionEntry.Slash) || input.IsActionPressed(OptionEntry.Up)))
                Proceed();
        }

        /// <summary>
        /// Draws the box at the bottom of the scene: portrait, name and the typed part of the line
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(SpriteBatch spriteBatch)
        {
            if (!IsOpen)
                return;
            var texture = TextureManager.Instance[TextureId, TextureType.Common];
            var font = TextureManager.Instance.Font;
            var speaker = _speakers[(int)_type];
            var portrait = _conversation >= DialogConversation.HubSleeping1 && _conversation <= DialogConversation.HubSleeping5 ? DialogPortrait.HubDudeSleeping : speaker.Portrait;
            var box = new Point((GameMain.SceneWidth - BoxWidth) / 2, GameMain.SceneHeight - BoxHeight - 8);
            spriteBatch.Draw(texture, box.ToVector2(), new Rectangle(0, 0, BoxWidth, BoxHeight), Color.DarkSlateBlue);
            spriteBatch.Draw(texture, new Vector2(box.X + 8, box.Y + 8), new Rectangle((int)portrait * PortraitSize, BoxHeight, PortraitSize, PortraitSize), Color.White);
            font.DrawString(spriteBatch, LanguageManager.Instance.Get(speaker.Name), new Vector2(box.X + 48, box.Y + 6), TextureManager.Instance.PromptColor);
            string text = Text;
            font.DrawString(spriteBatch, text.Substring(0, System.Math.Min(text.Length, (int)(_currentLineTime / _charTime))), new Vector2(box.X + 48, box.Y + 22), Color.White);
        }

        /// <summary>
        /// The progress a conversation stands for, once heard to its end
        /// </summary>
        static void SetFlag(DialogConversation conversation)
        {
            var states = GameStates.Instance;
            switch (conversation)
            {
                case DialogConversation.MerchantIntro: states.SetHasFirstTalkedToMerchant(); break;
                case DialogConversation.HubFirstMeeting: states.SetHasFirstTalkedToHub(); break;
                case DialogConversation.HubTreeExplain: states.SetHasReadTreeExplaination(); break;
                case DialogConversation.HubMeetGreed: states.SetHasTalkedToHubAboutMerchant(); break;
                case DialogConversation.HubFirstRevive: states.SetHasFirstRevived(); break;
                case DialogConversation.HubAcquiredComputer: states.SetHasInstalledComputer(); break;
                case DialogConversation.HubInstalledComputer: states.SetHasReadComputerInstruction(); break;
                case DialogConversation.HubUseComputer: states.SetHasUsedComputer(); break;
                case DialogConversation.HubBoss1: states.SetHasReadBoss1Tips(); break;
                case DialogConversation.HubBoss2: states.SetHasReadBoss2Tips(); break;
                case DialogConversation.HubBoss3: states.SetHasReadBoss3Tips(); break;
                case DialogConversation.HubBoss4: states.SetHasReadBoss4Tips(); break;
                case DialogConversation.HubBoss5: states.SetHasReadBoss5Tips(); break;
                case DialogConversation.HelpFirstMeeting: states.SetHasFirstTalkedToHelp(); break;
                case DialogConversation.HelpFirstMeetingShort: states.SetHasFirstTalkedToHelpStart(); break;
                case DialogConversation.HelpFirstMeetingSpeedrun:
                case DialogConversation.HelpFirstMeetingSpeedrunShort: states.SetHasFirstTalkedToHelpSpeedrun(); break;
                case DialogConversation.HubMeetHelp: states.SetHasTalkedToHubAboutHelp(); break;
                case DialogConversation.MerchantMeetHelp: states.SetHasTalkedToMerchantAboutHelp(); break;
                case DialogConversation.ExpeditionFirstTime: states.SetHasAcquiredComputer(); break;
                case DialogConversation.HubNoGreed: states.SetHasTalkedToHubAboutNoGreed(); break;
                case DialogConversation.HelpNoGreed: states.SetHasTalkedToHelpAboutNoGreed(); break;
                case DialogConversation.Merchant2NoGreed: states.SetHasTalkedToMerchant2AboutNoGreed(); break;
                case DialogConversation.Merchant3NoGreed: states.SetHasTalkedToMerchant3AboutNoGreed(); break;
                case DialogConversation.HubEnding: states.SetHasTalkedToHubAboutEnding(); break;
                case DialogConversation.MerchantEnding: states.SetHasTalkedToMerchantAboutEnding(); break;
                case DialogConversation.HubWorld2: states.SetHasTalkedToHubAboutWorld2(); break;
                case DialogConversation.HubWorld3: states.SetHasTalkedToHubAboutWorld3(); break;
                case DialogConversation.HubWorld4: states.SetHasTalkedToHubAboutWorld4(); break;
                case DialogConversation.HubWorld5: states.SetHasTalkedToHubAboutWorld5(); break;
                case DialogConversation.HubWorld6: states.SetHasTalkedToHubAboutWorld6(); break;
                case DialogConversation.Merchant2Intro: states.SetHasFirstTalkedToMerchant2(); break;
                case DialogConversation.Merchant3Intro: states.SetHasFirstTalkedToMerchant3(); break;
                case DialogConversation.HelpAboutGreed: states.SetHasTalkedToHelpAboutGreed2(); break;
                case DialogConversation.MerchantRevelation: states.SetHasMetGreedBoss(); break;
                case DialogConversation.HubCancel: states.SetHasTalkedAboutCancel(); break;
                case DialogConversation.TutorialBossDoor: states.SetHasReachedBossDoor(); break;
                default:
                    if (conversation >= DialogConversation.HubStella1 && conversation <= DialogConversation.HubStella5)
                        states.IncreaseStelaTalked();
                    else if (conversation >= DialogConversation.HelpGiveAway1 && conversation <= DialogConversation.HelpGiveAwayAlt4)
                        states.SetHasReceivedHelp();
                    break;
            }
        }
    }
}
