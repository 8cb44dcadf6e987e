/*
 * Pulses a UI element's scale: each leg lasts a random delay and eases from the scale where the
 * last leg ended toward the start scale times the max or min factor, alternating between them.
 */
using System;
using UnityEngine;

public class Scale : MonoBehaviour
{
  [SerializeField] private RectTransform _rect;
  [SerializeField] private float _delayMin = 1; 
  [SerializeField] private float _delayMax = 1.1f; 
  [SerializeField] private float _scaleMax = 1.2f; 
  [SerializeField] private float _scaleMin = 0.8f; 
  
  private Vector3 _scaleStart;
  private Vector3 _scaleEnd;
  private bool _onUp = true;
  private float _timer = 0;
  private float _delay = 0;

  private void Start() 
  {
    _rect = GetComponent<RectTransform>();
    _scaleStart = _rect.localScale;
    // With _onUp true, the first leg eases from this value to itself, holding the element at the
    // max scale.
    _scaleEnd = _scaleStart * _scaleMax;
    _delay = UnityEngine.Random.Range(_delayMin, _delayMax);
  }

  private void Update()
  {
    Scaling();
  }

  private void Scaling()
  {
    if(_timer > _delay)
    {
      _timer = 0;
      _delay = UnityEngine.Random.Range(_delayMin, _delayMax);
      _scaleEnd = _rect.localScale;
      
      if(_onUp)
        _onUp = false;
      else
        _onUp = true;
    }
    else 
    {   
      // For example, with start 1, max 1.2 and min 0.8, the legs go 1.2 to 0.8, then 0.8 to 1.2.
      if(_onUp)
        _rect.localScale = Vector3.Lerp(_scaleEnd, _scaleStart * _scaleMax, _timer / _delay);
      else
        _rect.localScale = Vector3.Lerp(_scaleEnd, _scaleStart * _scaleMin, _timer / _delay);
      _timer += Time.deltaTime;
    }
  }
}
