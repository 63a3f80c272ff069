/*
 * Runs a teddy bear's spring sequence. EyelidAnimaStart spins the spring through two chained
 * rotation tweens; when the second one finishes, bodys[0] is shown and its Animator plays the "瞬き"
 * state. A callback added through the AddEventDelegate on that Animator's object calls
 * EyelidAnimaFinish, which resets everything. Body colliders are off from the start of the spin
 * until that reset, and BodySwitch flips between the two body objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameExtention
{
    /// <summary>
    /// テディベア
    /// </summary>
    [System.Serializable]
    public struct TeddyBearObj
    {
        List<GameObject> bodys;
        List<GameObject> eyelids;
        GameObject spring;
        List<TweenRotation> tweensprings;
        Animator anima;
        IEnumerator eyelidanima;
        public enum EyelidType
        {
            Left,
            Right
        };

        public TeddyBearObj(List<GameObject> _bodys, List<GameObject> _eyelids, GameObject _spring) : this()
        {
            this.bodys = _bodys;
            this.eyelids = _eyelids;
            this.spring = _spring;
            this.IsReverse = false;
            // The Animator comes from bodys[0], so that object needs both an Animator and an
            // AddEventDelegate component.
            this.anima = bodys[0].GetComponent<Animator>();

            this.tweensprings = new List<TweenRotation>();

            // Vector3.back * 720 is (0, 0, -720), so the first tween turns the spring two full
            // turns in 2 seconds; the second then runs from -720 back to -520 in 1 second.
            var tween1 = spring.AddComponent<TweenRotation>();
            tween1.from = Vector3.zero;
            tween1.to = Vector3.back * 720;
            tween1.duration = 2;
            tween1.SetOnFinished(this.TweenFinish1);
            tween1.enabled = false;
            this.tweensprings.Add(tween1);

            var tween2 = spring.AddComponent<TweenRotation>();
            tween2.from = this.tweensprings[0].to;
            tween2.to = Vector3.back * 520;
            tween2.duration = 1;
            tween2.SetOnFinished(this.TweenFinish2);
            tween2.enabled = false;

            this.tweensprings.Add(tween2);

            this.anima.GetComponent<AddEventDelegate>().AddEvent(EyelidAnimaFinish);
        }
        public List<GameObject> Bodys
        {
            get { return this.bodys; }
        }

        public List<GameObject> Eyelids
        {
            get { return this.eyelids; }
        }
        public GameObject Spring
        {
            get { return this.spring; }
        }

        public bool IsReverse { get; private set; }

        void TweenFinish1()
        {
            this.tweensprings[1].PlayForward();
        }

        void TweenFinish2()
        {
            this.bodys[0].SetActive(true);
            this.bodys[1].SetActive(false);
            this.IsReverse = false;
            this.anima.Play("瞬き");
        }

        public void BodySwitch()
        {
            this.IsReverse = !this.IsReverse;
            this.bodys[0].SetActive(!this.IsReverse);
            this.bodys[1].SetActive(this.IsReverse);
        }

        public void BodyCollEnable(bool isenable)
        {
            this.bodys.ForEach(obj =>
            {
                obj.Collider2DEnable(isenable);
            });
        }

        public void EyelidAnimaStart()
        {
            // Returns while either spring tween is enabled, so pressing again during the spin
            // neither restarts it nor replays the sound.
            if (this.tweensprings[0].enabled || this.tweensprings[1].enabled)
            {
                return;
            }
            AudioController.Play("spring");
            BodyCollEnable(false);
            this.IsReverse = false;
            this.tweensprings[0].PlayForward();
        }

        public void EyelidAnimaStop()
        {
            // Unlike a normal finish, this also switches the Animator to the "待機" state.
            this.anima.Play("待機");
            EyelidAnimaFinish();
        }

        public void EyelidAnimaFinish()
        {
            this.IsReverse = false;
            // Disabling both tweens is what lets the guard in EyelidAnimaStart accept the next
            // start.
            this.tweensprings.ForEach(tween =>
            {
                tween.ResetToBeginning();
                tween.enabled = false;
            });

            this.spring.transform.localRotation = Quaternion.identity;

            this.eyelids.ForEach(eyelid =>
            {
                eyelid.SetActive(false);
            });
            this.bodys[0].SetActive(true);
            this.bodys[1].SetActive(false);
            BodyCollEnable(true);
        }
    }
}
