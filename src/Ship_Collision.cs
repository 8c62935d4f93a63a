using UnityEngine;
using System;

[Serializable]
public class Ship_Collision : MonoBehaviour
{
  public hpType type;	// тип хп, 
  /// Нужно одному коллайдеру храть свой тип хп и тип коллизии, а так же указатель на корабль self
  /// в ней должны быть функции hit: amount, (type: hull, sail) и Die()
  
  // private members
  private Ship ship;	// указатель на корабль
  
  public void Start()
  {
    // Hit volume only, so it is never drawn.
    renderer.enabled = false;	// отключаем рендер
    if (type==hpType.hull)	// если тип проинициализирован как модуль, назначем тег для быстрого поиска
            gameObject.tag="ColHull";
    if (type==hpType.bow)	// если тип проинициализирован как модуль, назначем тег для быстрого поиска
            gameObject.tag="ColBow";
    	Transform p=transform;
      // Walks up the parents to the first Ship; without one this component removes itself.
      while(p && !ship)
      {
        p=p.parent;
        if (p)
					ship=(Ship)p.GetComponent(typeof(Ship));
      }
    if(!p || !ship)
      Destroy(this);
  }
  
  // Public members
  public  Ship GetShip()
  {
    return ship;
  }
  
  public  void Hit (float damage, hpType hitType)	// игнорируем хит фторого коллайдера
  {
    // Sail colliders take full damage only from sail hits, and one tenth of other hits as sail
    // damage; a sail hit on a non-sail collider is dropped.
    if (hitType==hpType.sail && type==hpType.sail)
      ship.Hit(damage, hitType);
    else if (hitType!=hpType.sail && type!=hpType.sail)
      ship.Hit(damage, hitType);
    else if (hitType!=hpType.sail && type==hpType.sail)
      ship.Hit(damage*0.1f, hpType.sail);
  }
}
