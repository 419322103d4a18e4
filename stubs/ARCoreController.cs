// Stand-in for the AR plane detection: a ground plane at y = 0; the first touch on it places the prefab there.
using System.Collections.Generic;
using UnityEngine;

namespace ARKitAndARCoreCommon
{
    public class ARCoreController : MonoBehaviour
    {
        public delegate void MyCallback();

        public GameObject AndyAndroidPrefab;

        private readonly List<MyCallback> _callbacks = new List<MyCallback>();
        private bool _placed;

        public void AppendObjectDetectedCallBack(MyCallback callback)
        {
            _callbacks.Add(callback);
        }

        private void Update()
        {
            if (_placed || !Input.GetMouseButtonDown(0))
            {
                return;
            }

            Camera camera = Camera.main;
            if (camera == null)
            {
                return;
            }

            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            if (ray.direction.y == 0f)
            {
                return;
            }
            float t = -ray.origin.y / ray.direction.y;
            if (t <= 0f)
            {
                return;
            }

            Vector3 hit = ray.origin + ray.direction * t;
            hit = new Vector3(hit.x, 0f, hit.z);
            _placed = true;

            if (AndyAndroidPrefab != null)
            {
                Instantiate(AndyAndroidPrefab, hit, Quaternion.identity);
            }
            foreach (MyCallback callback in _callbacks.ToArray())
            {
                if (callback != null)
                {
                    callback();
                }
            }
        }
    }
}
