/*
 * Spawns a blueberry or a bomb far down the road in one of three lanes and keeps it in a list.
 * While moving, it slides every listed object toward the camera at _speed and destroys any that
 * pass z -20. Objects the car collects are removed through RemoveObject, and Reset clears the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BerryRacer {
  /// <summary>
  /// 障害物を生成する
  /// </summary>
  public class ObjectGenerator : MonoBehaviour
  {
    public GameObject _blueBerryPrefab;
    public GameObject _bombPrefab;
    public bool _isMoving = false;
    public int _randomValue = 0;
    private List<GameObject> _generatedObjects = new List<GameObject>();
    public float _speed = 20.0f;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
      if (_isMoving)
      {
        if (0 < _generatedObjects.Count)
        {
          float moveValue = Time.deltaTime * _speed;

          // Walking backwards keeps RemoveAt from shifting items not yet visited.
          for (int i = _generatedObjects.Count - 1; 0 <= i; i--)
          {
            GameObject generatedObject = _generatedObjects[i];
            Vector3 position = generatedObject.transform.position;
            position.z -= moveValue;

            if (position.z <= -20.0f)
            {
              // 画面から消えてったので削除
              _generatedObjects.RemoveAt(i);
              Destroy(generatedObject);
            }
            else
            {
              generatedObject.transform.position = position;
            }
          }
        }
      }
    }

    public void Generate()
    {
      GameObject generatedObject;

      // The upper bound is exclusive and only 0 gives a berry, so the berry chance is 1/2 at
      // _randomValue 0 and 1/4 at 2.
      int rnd = Random.Range(0, _randomValue + 2);

      if (rnd == 0)
      {
        // ブルーベリー
        generatedObject = Instantiate(_blueBerryPrefab);
      }
      else
      {
        // 地雷
        generatedObject = Instantiate(_bombPrefab);
      }

      // Gives -1, 0 or 1 times 2.2, matching the car's lane X positions.
      float posX = (Random.Range(0, 3) - 1) * 2.2f;
      generatedObject.transform.position = new Vector3(posX, 0.5f, 100.0f);

      _generatedObjects.Add(generatedObject);
    }

    public void Reset()
    {
      _randomValue = 0;

      // Objects are cleared only when _isMoving is already true; otherwise they stay in the list.
      if (_isMoving)
      {
        if (0 < _generatedObjects.Count)
        {
          for (int i = _generatedObjects.Count - 1; 0 <= i; i--)
          {
            GameObject generatedObject = _generatedObjects[i];

            _generatedObjects.RemoveAt(i);
            Destroy(generatedObject);

          }
        }
      }
    }

    public void RemoveObject(GameObject target)
    {
      _generatedObjects.Remove(target);
      Destroy(target);
    }
  }
}
