/*
 * Plays its particle system each time the object is enabled and checks every end of frame until
 * playback stops. It then reports itself through RemoveBrickParticle to the manager set by Init.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BrickParticle : MonoBehaviour
{
    public ParticleSystem particle;

    ParticleManager manager;

    private void OnEnable() // 재생이 됬는지 확인하고 종료 시점을 알아냄으로써, 오브젝트의 숨겨지는 지점을 알리기 위해 사용됨.
    {
        if (particle != null)
        {
            particle.Play();
            StartCoroutine("CheckParticle");
        }
    }

    public void Init(ParticleManager _manager)
    {
        manager = _manager;
    }

    IEnumerator CheckParticle()
    {
        while (particle.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        if (manager != null)
        {
            manager.RemoveBrickParticle(this);
        }
    }
}
