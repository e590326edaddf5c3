/*
 * Registers a death skill with id 4. On execution it releases another configured skill from the
 * executor's own position and raises the executor's ImmuneDamage status count. It then waits
 * mDeleteUnitDelayTime, scaled by 1000, deletes the unit and ends. EndExecute ends the released
 * skill's execution before its own.
 */
using ET;
using System;

namespace SydaVan.Core
{
    [Skill("亡语", 4, typeof(SkillExecution_DeadSkill))]
    public class SkillConfig_DeadSkill :SkillConfigBase
    {
        protected override string InfoLabel { get; set; } = "亡语，死亡并触发技能";

        public SkillDataObject mSkillData;
        public float mDeleteUnitDelayTime = 4f;
    }

    public class SkillExecution_DeadSkill : SkillExecution
    {
        SkillConfig_DeadSkill mSkillConfig;
        SkillExecution mSkillExecution;

        public override void Awake(object initData = null)
        {
            base.Awake(initData);
            mSkillConfig = mSkillAbility.mSkillData.SkillTemplateConfig as SkillConfig_DeadSkill;
        }
        public override void Executing()
        {
            AsyncExecuting().Coroutine();
        }

        public async ETTask AsyncExecuting()
        {
            ReleaseSkill();
            // The count is raised before the wait, so the dying unit is covered while the delay
            // runs.
            mExecutor.mBuffStatusCounts[StatusType.ImmuneDamage]++;
            // A zero or negative delay skips the wait and deletes the unit at once.
            if (mSkillConfig.mDeleteUnitDelayTime > 0)
            {
                await TimeHelper.WaitAsync(mSkillConfig.mDeleteUnitDelayTime * 1000);
            }
            mExecutor.OnDelete();
            EndExecute();
        }

        public override void EndExecute()
        {
            // mSkillExecution is set by ReleaseSkill, which AsyncExecuting runs first.
            mSkillExecution.EndExecute();
            base.EndExecute();
        }

        private void ReleaseSkill()
        {
            var releaseUnit = mExecutor;
            mSkillExecution = mExecutor.mSkillComponent.ReleaseSkill(mSkillConfig.mSkillData,  releaseUnit, releaseUnit.mPosition);
        }

    }
}
