using Game.GameData;
using Onyx;
using UnityEngine;
using System;
using System.IO;

namespace Game {
    [Serializable]
    public class AttackRanged : AttackBase {
        [Serializable]
        class PersistentData {
        }

        public static readonly Guid TypeID = new Guid("e78de0f0-3a9c-4f3e-a0c2-59e8d17588d0");
        public const int SaveVersion = 1;

        // Non-Serialized References
        [NonSerialized] // Loaded version
        int m_loadVersion;


        public Projectile CurrentProjectile {
            get;
            private set;
        }

        public AttackRangedGameData AttackRangedData {
            get {
                return AttackData as AttackRangedGameData;
            }
        }

        public override string GetAnalyticName() {
            return "attack_ranged";
        }

        override public void Initialize() {
            base.Initialize();

            // A count of zero is only reported here; nothing stops the attack from initializing.
            if( AttackRangedData.ProjectileCount == 0 )
                UIDebug.LogOnScreenWarning( "AttackRanged on '" + DebugName + "' has a projectile count of 0 (invalid).", UIDebug.Department.Design, 10f );
        }

        public override bool TargetDirectionOnly {
            // Multi-hit attacks that need no hit object aim only by direction, since each shot
            // picks its own end point.
            get { return ( !AttackData.RequiresHitObject && AttackRangedData.IsMultiHit ) || base.TargetDirectionOnly; }
        }

        /// <summary>
        /// The owner can be hit only if it is a valid target, the primary target is not excluded
        /// for an AOE, and either it was aimed at directly or the shot has already bounced at least
        /// once with no target object.
        /// </summary>
        bool CanHitOwner() {
            if( IsValidTarget( Owner ) ) {
                bool excludeTarget = false;
                AttackAOE aoe = this as AttackAOE;
                if( aoe != null )
                    excludeTarget = aoe.AttackAOEData.ExcludePrimaryTarget;

                if( !excludeTarget ) {
                    if( TargetObject == Owner )
                        return true;
                    else if( TargetObject == null && m_bounceCount > 0 )
                        return true;
                }
            }

            return false;
        }

        override protected void HitFrameImpl() {
            if( !AttackData.RequiresHitObject && CurrentTargetStyle == TargetStyle.Object )
                TargetLocation = TargetLocation;

            Vector3 launchPosition = GetProjectileLaunchPosition();

            // Make sure it has a valid projectile

            // No projectile assigned
            if( string.IsNullOrEmpty( AttackRangedData.ProjectilePrefab ) ) {
                // Pulsed AOE attacks rely on a projectile, so a missing one is reported for them
                // before falling back.
                if( this is AttackPulsedAOE )
                    UIDebug.LogOnScreenWarning( "AttackPulsedAoE '" + DebugName + "' requires a projectile and does not have one assigned.", UIDebug.Department.Design, 10f );

                // No projectile, but do the attack.
                base.HitFrameImpl();
                return;
            }

            // Couldn't load the projectile
            GameObject projectilePrefab = ResourceManager.GetProjectilePrefab( AttackRangedData.ProjectilePrefab );
                // Each failure case below falls back to the base hit so the attack still resolves
                // without a projectile.
                if( projectilePrefab == null ) {
                UIDebug.LogOnScreenWarning( "AttackRanged '" + DebugName + "' failed to load projectile '" + AttackRangedData.ProjectilePrefab + "'.", UIDebug.Department.Design, 10f );
                // No projectile, so just do the attack.
                base.HitFrameImpl();
                return;
            }

            // The asset isn't a projectile!
            Projectile projectileComponent = projectilePrefab.GetComponent<Projectile>();
            if( projectileComponent == null ) {
                UIDebug.LogOnScreenWarning( "AttackRanged projectile '" + AttackRangedData.ProjectilePrefab + "' does not have a Projectile component.", UIDebug.Department.Design, 10f );
                // No projectile, so just do the attack.
                base.HitFrameImpl();
                return;
            }


            Vector3 desiredDestination;
            if( CurrentTargetStyle == TargetStyle.Object )
                desiredDestination = GetHitTransform( TargetObject ).position;
            else
                desiredDestination = TargetLocation;
            Vector3 dirFromAttacker = desiredDestination - launchPosition;
            // Flattening the direction keeps multi-hit shots level, so their spread and travel
            // distance are measured on the ground plane.
            if( AttackRangedData.IsMultiHit )
                dirFromAttacker.y = 0f;
            dirFromAttacker.Normalize();

            // Rotation of the projectile. Duplicate to multiple attacks for "Hail" style projectiles.
            Quaternion rotationFromTo = Quaternion.FromToRotation( Vector3.forward, dirFromAttacker );

            // A reflected attack fires exactly one projectile at index 0 and skips the spread from
            // LaunchAngles.
            if( ReflectedAttack ) {
                // Reflected attacks have their own destinations, so don't need to worry about similar spawns overlapping.
                LaunchProjectile( projectileComponent, launchPosition, desiredDestination, rotationFromTo, 0 );
            }
            else {
                // The index runs 0, 1, 2... across the spread and becomes the projectile's name
                // suffix, so "000", "001", "002" keep shots from one prefab apart.
                int index = 0;
                // Launch projectile(s)
                foreach( Quaternion launchAngle in AttackRangedData.LaunchAngles( this, rotationFromTo, Empowered ) ) {
                    LaunchProjectile( projectileComponent, launchPosition, desiredDestination, launchAngle, index++ );
                }
            }

            // Runs right after launch; the projectiles carry on through their cloned attacks.
            CompleteAttack();
        }

        protected void LaunchProjectile( Projectile projectileComponent, Vector3 launchPosition, Vector3 desiredDestination, Quaternion angle, int index ) {
            Vector3 actualDestination = desiredDestination;

            // Each projectile gets its own clone of this attack, so bounces, target changes and
            // completion on one shot do not affect the others or this attack.
            var projectileAttack = Clone() as AttackRanged;

            // Multi-hit shots ignore the aimed point and travel a fixed distance along their own
            // launch angle, so spread shots land apart instead of on one spot.
            if( AttackRangedData.IsMultiHit )
                actualDestination = launchPosition + ( angle * Vector3.forward ) * AdjustedMultiHitDist;

            // The clone is marked Independent so it lives on with its projectile after this attack
            // calls CompleteAttack.
            projectileAttack.CurrentState = State.Independent;
            if( CurrentTargetStyle == TargetStyle.Location )
                projectileAttack.TargetLocation = actualDestination;
            else {
                projectileAttack.TargetObject = TargetObject;
            }

            // The parent of the projectile is just the scene, since the object can either
            // have the attack source as its parent or the target as its parent and neither
            // of those cases are correct.
            Projectile projectileObject = ResourceManager.InstantiateObject<Projectile>( projectileComponent, launchPosition, Quaternion.identity, RootObjectContainer.ContainerType.LocalScene );

            // Set a unique name as a set of projectiles uses the same prefab, but
            // we need to address each one independently.
            projectileObject.name += index.ToStringInvariant( "000" );

            projectileObject.Initialize( projectileAttack, index );

            projectileAttack.CurrentProjectile = projectileObject;

            // Set vfx to fade out
            GameUtilities.SetVFXFadeOnChildParticleSystemMaterials( projectileObject.gameObject );

            // Launch
            projectileObject.Fire( launchPosition, angle * Vector3.forward );
            // Sounds need both a weapon and an owner; status effect sounds play only for effects
            // that are currently applied.
            if( WeaponOrigin != null && Owner != null ) {
                WeaponAudioManager audioManager = WeaponAudioManager.Instance;
                audioManager.PlayProjectileActive( WeaponOrigin, Owner, projectileObject );
                if( m_ownerStats != null ) {
                    foreach( StatusEffectInstance statusEffect in m_ownerStats.StatusEffectManager.StatusEffects ) {
                        if( statusEffect.IsApplied ) {
                            audioManager.PlayStatusEffectProjectileActive( statusEffect, Owner, projectileObject );
                        }
                    }
                }
            }

            // The camera follows projectiles only when they are fired by an active party member.
            if( PartyManager.Instance && PartyManager.Instance.IsActivePartyMember( Owner ) && SmartCamera.Instance ) {
                SmartCamera.Instance.AddAdditionalGameObjectToFollow( SmartCamera.TrackingTargetType.Projectile, projectileObject.gameObject );
            }
        }

        override protected void Bounce( GameObject newTarget ) {
            if( AttackRangedData.LaunchAttackOnCollision && AttackOnImpact != null ) {
                // Launch a separate attack at this impact location.
                InitChild( AttackOnImpact );

                if( CurrentTargetStyle == TargetStyle.Location )
                    AttackOnImpact.CloneAndResolveImmediately( TargetLocation );
                else
                    AttackOnImpact.CloneAndResolveImmediately( TargetObject );

            }

            // With a live projectile, the bounce redirects it from its current target location
            // toward the new target; without one, the base bounce handles it.
            if( CurrentProjectile != null ) {
                // Change the destination
                var currentLoc = TargetLocation;
                TargetObject = newTarget;
                CurrentProjectile.Refire( currentLoc );
            }
            else
                base.Bounce( newTarget );
        }

        override protected void CompleteImpl() {
            base.CompleteImpl();

            // Destroys a projectile still in flight when the attack completes.
            if( CurrentProjectile != null ) {
                CurrentProjectile.Destroy( false );
            }
        }

        /// <summary>
        /// Separate version of bounce for the Projectile object.  Does two things:
        /// 1) Handles creation of attack on impact.  But does not destroy projectile.
        /// 2) Uses AttackData to determine if bouncing is allowed.
        /// Will not actually bounce the attack, though.  This is handled in projectile component.
        /// </summary>
        /// <returns>True if the projectile may bounce again.</returns>
        virtual public bool ProjectileBounce() {
            // The impact attack launches on every hit, including the last one that stops the
            // bounces.
            if( AttackRangedData.LaunchAttackOnCollision && AttackOnImpact != null ) {
                // Launch a separate attack at this impact location.
                InitChild( AttackOnImpact );

                if( CurrentTargetStyle == TargetStyle.Location )
                    AttackOnImpact.CloneAndResolveImmediately( TargetLocation );
                else
                    AttackOnImpact.CloneAndResolveImmediately( TargetObject );

            }

            // Returning false tells the projectile to stop bouncing; the count goes up only when
            // another bounce is allowed, so BounceCount never exceeds the maximum from
            // GetMaxBounces.
            if( BounceCount >= AttackData.GetMaxBounces( this, Empowered, null ) )
                // No more bounces.
                return false;

            m_bounceCount++;
            return true;
        }

        virtual public void ProjectileCleanup() {
            // Actual attack cleanup.
            Exit();
        }

        public float AdjustedMultiHitDist {
            get {
                // Rounded to float from the value GetMultiHitTravelDist returns.
                return (float)AttackRangedData.GetMultiHitTravelDist( this, null );
            }
        }

        virtual public Vector3 GetProjectileLaunchPosition() {
            // Launch point priority is the override transform first, then the reflecting owner's
            // hit point, then the data-driven position.
            if( OverrideLaunchTransform )
                return OverrideLaunchTransform.position;

            if( ReflectedAttack && ReflectedOwner != null )
                return GetHitTransform( ReflectedOwner ).position;

            return AttackRangedData.GetProjectileLaunchPosition( Owner, this, Origin, TargetLocation );
        }

        public override Guid GetTypeID() {
            return TypeID;
        }
        public override int GetSaveVersion() {
            return SaveVersion;
        }
        public override void Save( BinaryWriter writer ) {
            // The base class's own save version is written ahead of its data so that LoadVersion1
            // can read it back and pass it to base.Load; the order of these two writes must match
            // the order of the two reads there.
            PersistentUtils.WriteInt( writer, base.GetSaveVersion() );  // Save the base class version!
            base.Save( writer );
        }

        public override void SaveJson( System.Text.StringBuilder writer ) {
            base.SaveJson( writer );
        }

        override public void Load( BinaryReader reader, int version ) {
            m_loadVersion = version;

            // Only version 1 is accepted; any other value throws rather than reading the stream
            // with the wrong layout.
            switch( m_loadVersion ) {
                case 1:
                LoadVersion1( reader );
                break;

                default:
                // Invalid or unsupported save version
                throw new Exception( "Invalid version number " + version + " passed into AttackRanged." );
            }
        }

        public override void LoadJson( Newtonsoft.Json.JsonTextReader jsonReader ) {

        }

        void LoadVersion1( BinaryReader reader ) {
            int baseSaveVersion = PersistentUtils.ReadInt( reader );
            // Reads the base data with the version stored at save time, not this class's version,
            // so the base class can change its format on its own.
            base.Load( reader, baseSaveVersion );       // Do not skip the base class serialized data!
        }
    }
}
