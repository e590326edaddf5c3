using System;
using System.Collections.Generic;
using System.Linq;
using ET;
using UnityEngine;

namespace SydaVan.Core
{
    /// <summary>
    /// One round of battle: its units, its battle clock and timers. Update advances them only while
    /// BattleContext.mIsRunning.
    /// </summary>
    public class MasterEntity : Entity
    {
        public static MasterEntity Instance;

        public List<UnitEntity> mUnits = new List<UnitEntity>();
        private float mTime;
        private List<KeyValuePair<float, ETTask>> mTimers = new List<KeyValuePair<float, ETTask>>();

        public static void Create()
        {
            Instance = new MasterEntity();
            BattleContext.Instance = new BattleContext();
        }

        /// <summary>
        /// Deletes every unit (ending its executions, destroying its view) and drops the pending
        /// timers unfinished, so nothing of this round runs later.
        /// </summary>
        public static void Destroy()
        {
            if (Instance == null)
            {
                return;
            }
            foreach (var unit in Instance.mUnits.ToArray())
            {
                unit.OnDelete();
            }
            Instance.mTimers.Clear();
            Instance = null;
            BattleContext.Instance = null;
        }

        public UnitEntity CreateUnit(UnitViewBase view)
        {
            var unit = new UnitEntity(view);
            mUnits.Add(unit);
            return unit;
        }

        /// <summary>
        /// A task finished by Update once the battle clock has run on by seconds.
        /// </summary>
        public ETTask AddTimer(float seconds)
        {
            ETTask task = ETTask.Create();
            mTimers.Add(new KeyValuePair<float, ETTask>(mTime + seconds, task));
            return task;
        }

        public void Update(float dt)
        {
            BattleContext context = BattleContext.Instance;
            // Units act only once every view has started (its Animator is then known).
            if (context == null || !context.mIsRunning || mUnits.Any(u => !u.mIsReady))
            {
                return;
            }
            mTime += dt;
            var dueTimers = mTimers.Where(t => t.Key <= mTime).OrderBy(t => t.Key).ToList();
            mTimers.RemoveAll(t => t.Key <= mTime);
            foreach (var timer in dueTimers)
            {
                timer.Value.SetResult();
            }
            foreach (var unit in mUnits.ToArray())
            {
                unit.mMotionComponent.Update(dt);
            }
            // A death can kill another unit (DeadSkill), so deaths are checked until none is new.
            bool isAnyDead = true;
            while (isAnyDead)
            {
                isAnyDead = false;
                foreach (var unit in mUnits.ToArray())
                {
                    if (!unit.mIsDead && unit.mAttributeComponent[AttributeType.Hp] <= 0)
                    {
                        unit.Dead();
                        isAnyDead = true;
                    }
                }
            }
            bool isSelfAlive = mUnits.Any(u => u.IsAlive && u.mGroupType == GroupType.SelfTeam);
            bool isEnemyAlive = mUnits.Any(u => u.IsAlive && u.mGroupType == GroupType.EnemyTeam);
            if (!isSelfAlive || !isEnemyAlive)
            {
                // Both sides down at once counts as a loss for self.
                context.GameOver(isSelfAlive);
                return;
            }
            foreach (var unit in mUnits.ToArray())
            {
                if (unit.IsAlive)
                {
                    unit.mAIComponent.Update();
                    unit.mAttackComponent.Update(dt);
                }
            }
        }

        public UnitEntity FindEnemy(UnitEntity unit)
        {
            return mUnits.FirstOrDefault(u => u.IsAlive && u.mGroupType != unit.mGroupType);
        }
    }

    /// <summary>
    /// Whether the round runs, and its end: OnGameOver(self side won) is raised once.
    /// </summary>
    public class BattleContext
    {
        public static BattleContext Instance;

        public bool mIsRunning;
        public event Action<bool> OnGameOver;
        private bool mIsOver;

        public void GameOver(bool isSelfWin)
        {
            mIsRunning = false;
            if (mIsOver)
            {
                return;
            }
            mIsOver = true;
            OnGameOver?.Invoke(isSelfWin);
        }
    }

    /// <summary>
    /// Holds the battle's root object in the scene.
    /// </summary>
    public class ViewComponent : EntityComponent
    {
        public GameObject mBattleRoot;

        public override void Awake(object initData)
        {
            mBattleRoot = initData as GameObject;
        }
    }

    public static class TimeHelper
    {
        /// <summary>
        /// Waits ms milliseconds of battle time (MasterEntity.Update's dt); never finishes when no
        /// battle exists.
        /// </summary>
        public static ETTask WaitAsync(float ms)
        {
            if (MasterEntity.Instance == null)
            {
                return ETTask.Create();
            }
            return MasterEntity.Instance.AddTimer(ms / 1000f);
        }
    }
}
