using System.IO;
using Microsoft.Xna.Framework;

namespace ScourgeBringer
{
    /// <summary>
    /// A boss or boss part animation: its sequences of frames
    /// </summary>
    sealed class Animation
    {
        public int Name;

        /// <summary>
        /// Which of the frame values the animation drives, how it places the boss at its start and
        /// how it follows the player while it runs
        /// </summary>
        public AnimationType Type;
        public AnimationAlignmentType Alignment;
        public AnimationFollowingType Following;

        int _textureId;
        float _frameTime;
        int[] _sprites;
        float[] _rotations;
        Vector2[] _translations;
        BossSequence[] _sequences;
        int _currentFrame;
        float _currentTime;

        public int SequenceCount => _sequences.Length;

        /// <summary>
        /// The boss texture its sprites come from
        /// </summary>
        public void LoadAssets()
        {
            if (_textureId >= 0)
                TextureManager.Instance.LoadTexture(_textureId, TextureType.Bosses);
        }

        public BossSequence GetSequence(int index) => _sequences[index];

        /// <summary>
        /// Back to a frame, its sequences back before their first item
        /// </summary>
        public void Reset(int frame)
        {
            _currentFrame = frame;
            _currentTime = 0f;
            IsFinished = false;
            foreach (var sequence in _sequences)
                sequence.SetFrame(-1);
        }

        public int Frame => _currentFrame;

        /// <summary>
        /// Has played all its frames once; it loops on
        /// </summary>
        public bool IsFinished { get; private set; }

        public float Duration => _sprites.Length * _frameTime;

        public int Sprite => _sprites[_currentFrame];
        public float Rotation => _rotations[_currentFrame];
        public Vector2 Translation => _translations[_currentFrame];

        public void Update(float gameTime)
        {
            for (_currentTime += gameTime; _currentTime >= _frameTime; _currentTime -= _frameTime)
                if (++_currentFrame == _sprites.Length)
                {
                    _currentFrame = 0;
                    IsFinished = true;
                }
        }

        /// <summary>
        /// Layout: i32 Name, u32 AnimationType, u32 AnimationAlignmentType, u32
        /// AnimationFollowingType, i32 boss texture id (-1: none), f32 frame time, i32 frame count,
        /// each frame i32 sprite, f32 rotation, f32 x, f32 y; i32 sequence count, each as
        /// BossSequence.Load reads
        /// </summary>
        public void Load(BinaryReader reader)
        {
            Name = reader.ReadInt32();
            Type = (AnimationType)reader.ReadUInt32();
            Alignment = (AnimationAlignmentType)reader.ReadUInt32();
            Following = (AnimationFollowingType)reader.ReadUInt32();
            _textureId = reader.ReadInt32();
            _frameTime = reader.ReadSingle();
            int count = reader.ReadInt32();
            _sprites = new int[count];
            _rotations = new float[count];
            _translations = new Vector2[count];
            for (int i = 0; i < count; i++)
            {
                _sprites[i] = reader.ReadInt32();
                _rotations[i] = reader.ReadSingle();
                _translations[i] = new Vector2(reader.ReadSingle(), reader.ReadSingle());
            }
            _sequences = new BossSequence[reader.ReadInt32()];
            for (int i = 0; i < _sequences.Length; i++)
            {
                _sequences[i] = new BossSequence();
                _sequences[i].Load(reader);
            }
        }
    }
}
