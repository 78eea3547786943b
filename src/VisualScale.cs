/*
 * Plays a DOTween shake on this transform's scale, then snaps it back to _startScale. ScaleUp
 * shakes with _targetScale as the strength, while ScaleDown uses the current scale minus
 * _targetScale. Each call first kills tweens running on the transform, so a new shake replaces the
 * old one.
 */
using DG.Tweening;
using UnityEngine;

public class VisualScale : MonoBehaviour
{
    [SerializeField] 
    private Vector3 _startScale;
    
    [SerializeField] 
    private Vector3 _targetScale;
    
    [SerializeField] 
    private float _timeToScale;

    public void ScaleUp()
    {
        CancelTweens();
        
        transform.DOShakeScale(_timeToScale, _targetScale).OnComplete(
            () => transform.localScale = _startScale);
    }
    
    public void ScaleDown()
    {
        CancelTweens();
        
        transform.DOShakeScale(
            _timeToScale, 
            
            new Vector3(
                transform.localScale.x - _targetScale.x,
                transform.localScale.y - _targetScale.y,
                transform.localScale.z - _targetScale.z
            )
            
        ).OnComplete(() => 
            transform.localScale = _startScale);
    }
    
    private void CancelTweens()
    {
        transform.DOKill();
    }
}
