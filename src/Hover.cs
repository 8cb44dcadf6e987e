/*
 * Bobs a UI element vertically: each leg lasts a random delay and eases its y from where the last
 * leg ended toward the start height plus or minus the distance, then the direction flips.
 */
using System;
using UnityEngine;

public class Hover : MonoBehaviour
{
  [SerializeField] private RectTransform _rect;

  [SerializeField] private float _delayMin = 1; 
  [SerializeField] private float _delayMax = 1; 
  [SerializeField] private float _distance = 10; 
  
  private Vector2 _positionStart;
  private Vector2 _positionEnd;
  private float _timer = 0;
  private float _delay = 0;
  private float _dir = 1;

  private void Start() 
  {
    _rect = GetComponent<RectTransform>();
    _positionStart = _rect.anchoredPosition;
    _positionEnd = _rect.anchoredPosition;
    _delay = UnityEngine.Random.Range(_delayMin, _delayMax);
  }

  private void Update()
  {
    IsHover();
  }

  private void IsHover()
  {
    if(_timer > _delay)
    {
      _timer = 0;
      _delay = UnityEngine.Random.Range(_delayMin, _delayMax);
      // The current y becomes the origin of the next leg, so legs chain without jumps.
      _positionEnd = _rect.anchoredPosition;
      
      if(_dir == 1)
        _dir = -1;
      else
        _dir = 1;
    }
    else 
    {
      // For example, with start y 0 and distance 10, the first leg eases 0 to 10, the next 10 to
      // -10, and so on.
      _rect.anchoredPosition = new Vector2(_rect.anchoredPosition.x, Mathf.Lerp(_positionEnd.y, _positionStart.y + _distance * _dir, _timer / _delay));
      _timer += Time.deltaTime;
    }
  }
}
