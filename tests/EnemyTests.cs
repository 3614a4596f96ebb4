using Microsoft.Xna.Framework;
using ScourgeBringer;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// A spawned copy of a catalogue enemy, alive, brought in by a spawner
    /// </summary>
    static Enemy Spawn(EnemySize size, int id, Vector2 position, Room room = null)
    {
        Enemy enemy = EnemyCatalog.Instance[size, id].Copy();
        enemy.InitGameplay(true, room, true);
        enemy.Position = position;
        return enemy;
    }

    [Fact]
    public void MoneyReachingThePlayerIsAddedToTheRunsMoney()
    {
        GameThread.EnsureLoaded();
        GameThread.Invoke(() =>
        {
            MoneyPool pool = MoneyManager.Instance.Pool;
            pool.Clean();
            pool.Add(2, new Vector2(100, 100), Vector2.UnitX);
            int before = GameStates.Instance.TotalMoney;
            for (int frame = 0; frame < 120 && pool.Count > 0; frame++)
                pool.Update(1 / 60f, new Vector2(200, 150));
            Assert.Equal(0, pool.Count);
            Assert.Equal(before + MoneyManager.Instance.MoneyValue[2], GameStates.Instance.TotalMoney);
            return 0;
        });
    }
}
