using System.Collections;
using DG.Tweening;
using UnityEngine;

public class OrderSign : Sign {
    [SerializeField] protected SpriteRenderer _spriteHodler;
    private Vector3? _spriteScale;

    public void SetSprite(Sprite sprite) {
        ChangeSprite(sprite);

        var particle = Instantiate(PoolsHolder.instance.signParticle, transform.position, Quaternion.identity);
        particle.Play();
        // The pooled particle copy is destroyed after one second.
        Destroy(particle.gameObject, 1);
    }

    public void ChangeSprite(Sprite sprite) {
        StartCoroutine(SpriteChange(sprite));
    }

    /// <summary>
    /// Shrinks the icon, swaps it at zero scale after 0.15s, then grows it back to the scale it
    /// had before its first change.
    /// </summary>
    IEnumerator SpriteChange(Sprite sprite) {
        var startScale = _spriteScale ??= _spriteHodler.transform.localScale;

        _spriteHodler.transform.DOScale(Vector3.zero, 0.15f);

        yield return new WaitForSeconds(0.15f);
        _spriteHodler.sprite = sprite;
        _spriteHodler.transform.DOScale(startScale, 0.15f);
    }
}
