/*
 * Drives a projectile action from spawn to cleanup. The constructor copies the projectile settings
 * from an ActionElement and builds the nested tasks to run on impact. Run works out the start and
 * end points, spawns the projectile object, plays its born, living and death clips, and hands the
 * object back. Subclasses shape the flight by overriding MoveBeforeDamage and MoveAfterDamage,
 * which Run yields before and after the before-death tasks, so impact effects land between the two
 * movement phases. The object is obtained and released through BattleController.Projectile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractProjectileActionTask : AbstractActionTask
{
    public AbstractProjectileActionTask(ActionElement element, Character owner)
        : base(element.type, owner)
    {
        this.projectileId = element.rangeProjectile_projectileId;
        this.moveType = element.rangeProjectile_moveType;
        this.moveValue = element.rangeProjectile_moveTypeValue;
        this.fromPosition = element.rangeProjectile_fromPosition;
        this.isFromSocket = element.rangeProjectile_isFromSocket;
        this.fromSocket = element.rangeProjectile_fromSocket;
        this.toPosition = element.rangeProjectile_toPosition;
        this.isToSocket = element.rangeProjectile_isToSocket;
        this.toSocket = element.rangeProjectile_toSocket;
        // Child tasks keep the order of rangeProjectile_beforeDeathActions. When
        // ActionScheme.Create returns null for an entry, that entry is logged and left out, so the
        // list can be shorter than the array but never holds null.
        this.beforeDeathTasks = new List<IActionTask>();
        for (var i = 0; i < element.rangeProjectile_beforeDeathActions.Length; i++)
        {
            var actionTask = ActionScheme.Create(owner, element.rangeProjectile_beforeDeathActions[i]);
            if (actionTask != null)
                this.beforeDeathTasks.Add(actionTask);
            else
                this.logger.Error("actionTask is null for element=" + (element.rangeProjectile_beforeDeathActions[i] != null ? element.rangeProjectile_beforeDeathActions[i].type.ToString() : "null"));
        }
    }

    public int projectileId { get; private set; }
    public List<IActionTask> beforeDeathTasks { get; private set; }
    public EMoveActionTaskValueType moveType { get; private set; }
    public float moveValue { get; private set; }
    public EActionTaskTargetPosition fromPosition { get; private set; }
    public bool isFromSocket { get; private set; }
    public string fromSocket { get; private set; }
    public EActionTaskTargetPosition toPosition { get; private set; }
    public bool isToSocket { get; private set; }
    public string toSocket { get; private set; }

    public override IEnumerator Run(ActionTaskTarget initiator, ActionTaskTarget target, List<ECharacterPlaceholderType> availableTargets)
    {
        // Both ends start from their named target positions. A socket point replaces that position
        // only when it is requested and found; otherwise the base position is kept as the
        // fallback.
        var fromPos = this.GetPositionByTargetPosition(this.fromPosition, initiator, target);
        var toPos = this.GetPositionByTargetPosition(this.toPosition, initiator, target);

        if (this.isFromSocket)
        {
            Vector3 resultPosition;
            var isSocketExist = this.GetSocketPositionByTargetPosition(this.fromPosition, initiator, target, this.fromSocket, out resultPosition);
            if (isSocketExist)
                fromPos = resultPosition;
        }

        if (this.isToSocket)
        {
            Vector3 resultPosition;
            var isSocketExist = this.GetSocketPositionByTargetPosition(this.toPosition, initiator, target, this.toSocket, out resultPosition);
            if (isSocketExist)
                toPos = resultPosition;
        }

        var projectileEntity = GameDictionaries.GetEntityById<int, ProjectileEntity>(this.projectileId);
        var go = BattleController.Projectile.GetOrCreateProjectile(projectileEntity, fromPos, Quaternion.identity);
        // When no object is obtained, the whole sequence is skipped, including the before-death
        // tasks.
        if (go != null)
        {
            // A projectile travelling towards smaller x is flipped, and the same flag both mirrors
            // the sprite and changes the rotation below.
            var needFlip = fromPos.x > toPos.x;
            if (projectileEntity.SeekDirection)
            {
                var normal = (toPos - fromPos).normalized;
                var angle = Mathx.SignedAngle(Vector2.zero, (Vector2)normal);
                var euler = go.transform.eulerAngles;
                // When flipped, the angle is taken from the other side: an angle of 30 becomes
                // -(180 - 30) = -150 degrees on z. Without a flip, 30 is used as it is.
                euler.z = needFlip ? -1f * (180f - angle) : angle;
                go.transform.eulerAngles = euler;
            }

            var sr = go.GetComponent<SpriteRenderer>();
            if (sr != null)
            {
                var position = target.placeholder.characterPosition;
                sr.flipX = needFlip;
            }

            // Each of the three animator component kinds is checked in turn. Every one present
            // runs its own born, living, move, impact and death sequence, and the before-death
            // tasks run only inside these branches.
            var sa = go.GetComponent<SpriteAnimator>();
            if (sa != null)
            {
                // The born clip is optional. When it exists, Run waits its full length before the
                // projectile starts moving.
                if (sa.Contains(projectileEntity.BornName))
                {
                    var length = sa.GetLength(projectileEntity.BornName);
                    sa.Play(projectileEntity.BornName);
                    yield return new WaitForSeconds(length);
                }

                // The living clip starts without a wait, so it plays while the movement coroutines
                // run.
                if (sa.Contains(projectileEntity.LivingName))
                    sa.Play(projectileEntity.LivingName);

                yield return this.MoveBeforeDamage(go, fromPos, toPos);

                // Impact tasks run one after another between the two movement phases. Each gets
                // the same initiator, target and available targets that Run received.
                for (var i = 0; i < this.beforeDeathTasks.Count; i++)
                {
                    var task = this.beforeDeathTasks[i];
                    yield return task.Run(initiator, target, availableTargets);
                }

                yield return this.MoveAfterDamage(go, fromPos, toPos);

                // The death clip is waited out before release, so it plays in full.
                if (sa.Contains(projectileEntity.DeathName))
                {
                    var length = sa.GetLength(projectileEntity.DeathName);
                    sa.Play(projectileEntity.DeathName);
                    yield return new WaitForSeconds(length);
                }
            }

            var sa3000 = go.GetComponent<SpriteAnimator3000>();
            if (sa3000 != null)
            {
                if (sa3000.HasClip(projectileEntity.BornName))
                {
                    var length = sa3000.GetClipLength(projectileEntity.BornName);
                    sa3000.Play(projectileEntity.BornName);
                    yield return new WaitForSeconds(length);
                }

                if (sa3000.HasClip(projectileEntity.LivingName))
                    sa3000.Play(projectileEntity.LivingName);

                yield return this.MoveBeforeDamage(go, fromPos, toPos);

                for (var i = 0; i < this.beforeDeathTasks.Count; i++)
                {
                    var task = this.beforeDeathTasks[i];
                    yield return task.Run(initiator, target, availableTargets);
                }

                yield return this.MoveAfterDamage(go, fromPos, toPos);

                if (sa3000.HasClip(projectileEntity.DeathName))
                {
                    var length = sa3000.GetClipLength(projectileEntity.DeathName);
                    sa3000.Play(projectileEntity.DeathName);
                    yield return new WaitForSeconds(length);
                }
            }

            var psa = go.GetComponent<ParticleSystemAnimator>();
            if (psa != null)
            {
                if (psa.HasClip(projectileEntity.BornName))
                {
                    var length = psa.GetClipLength(projectileEntity.BornName);
                    psa.Play(projectileEntity.BornName);
                    yield return new WaitForSeconds(length);
                }

                if (psa.HasClip(projectileEntity.LivingName))
                    psa.Play(projectileEntity.LivingName);

                yield return this.MoveBeforeDamage(go, fromPos, toPos);

                for (var i = 0; i < this.beforeDeathTasks.Count; i++)
                {
                    var task = this.beforeDeathTasks[i];
                    yield return task.Run(initiator, target, availableTargets);
                }

                yield return this.MoveAfterDamage(go, fromPos, toPos);

                if (psa.HasClip(projectileEntity.DeathName))
                {
                    var length = psa.GetClipLength(projectileEntity.DeathName);
                    psa.Play(projectileEntity.DeathName);
                    yield return new WaitForSeconds(length);
                }
            }

            // Release goes back through the projectile controller. If that returns false, the
            // object is destroyed here instead so it does not stay in the scene.
            var released = BattleController.Projectile.ReleaseProjectile(go);
            if (released == false)
                UnityEngine.Object.Destroy(go);
        }
    }

    /// <summary>
    /// The default finishes at once. An override can yield movement from 'from' to 'to' here, and
    /// Run waits for it before the impact tasks start.
    /// </summary>
    protected virtual IEnumerator MoveBeforeDamage(GameObject projectile, Vector3 from, Vector3 to)
    {
        yield break;
    }

    /// <summary>
    /// Runs after the impact tasks and before the death clip; the default finishes at once.
    /// </summary>
    protected virtual IEnumerator MoveAfterDamage(GameObject projectile, Vector3 from, Vector3 to)
    {
        yield break;
    }
}
