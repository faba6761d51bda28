// Stand-in for the Unity engine (UnityEngine.Transform): the hierarchy with local and world pose
// maths.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTrans;
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal void CopyFrom(Transform other)
        {
            localPos = other.localPos;
            localRot = other.localRot;
            localScl = other.localScl;
            parentTrans = other.parentTrans;
            if (parentTrans != null)
            {
                parentTrans.children[parentTrans.children.IndexOf(other)] = this;
            }
            children.AddRange(other.children);
            foreach (var c in children)
            {
                c.parentTrans = this;
            }
        }

        public Vector3 localPosition
        {
            get => localPos;
            set
            {
                localPos = value;
            }
        }

        public Quaternion localRotation
        {
            get => localRot;
            set
            {
                localRot = value;
            }
        }

        public Vector3 localScale
        {
            get => localScl;
            set
            {
                localScl = value;
            }
        }

        public Vector3 position
        {
            get => parentTrans == null ? localPos : parentTrans.localToWorldMatrix.MultiplyPoint3x4(localPos);
            set => localPosition = parentTrans == null ? value : parentTrans.worldToLocalMatrix.MultiplyPoint3x4(value);
        }

        public Quaternion rotation
        {
            get => parentTrans == null ? localRot : parentTrans.rotation * localRot;
            set => localRotation = parentTrans == null ? value : Quaternion.Inverse(parentTrans.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRot.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 lossyScale
        {
            get
            {
                // The local scales up the chain are multiplied component by component, and
                // rotations are ignored; Unity derives lossyScale from the world matrix, so a
                // rotated parent with uneven scale gives a different result there.
                Vector3 s = localScl;
                for (var p = parentTrans; p != null; p = p.parentTrans)
                {
                    s = Vector3.Scale(s, p.localScl);
                }
                return s;
            }
        }

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right
        {
            get => rotation * Vector3.right;
        }

        public Vector3 up
        {
            get => rotation * Vector3.up;
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPos, localRot, localScl);
                return parentTrans == null ? local : parentTrans.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Transform parent
        {
            get => parentTrans;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.parentTrans != null)
                {
                    t = t.parentTrans;
                }
                return t;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTrans)
            {
                return;
            }
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            parentTrans?.children.Remove(this);
            parentTrans = p;
            if (p != null)
            {
                p.children.Add(this);
                gameObject.sceneIndex = p.gameObject.sceneIndex;
                gameObject.dontDestroy = false;
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            EngineHost.HierarchyActivationChanged(gameObject, wasActive);
        }

        static float Div(float a, float b) => b == 0 ? a : a / b;

        public int GetSiblingIndex() => parentTrans == null ? EngineHost.RootIndex(this) : parentTrans.children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here because the call returns at once; Unity reorders
            // a root object among the scene's roots.
            if (parentTrans == null)
            {
                return;
            }
            parentTrans.children.Remove(this);
            parentTrans.children.Insert(Mathf.Clamp(index, 0, parentTrans.children.Count), this);
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.parentTrans)
            {
                if (t == p)
                {
                    return true;
                }
            }
            return false;
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                Transform found = null;
                foreach (var c in t.children)
                {
                    if (c.name == part)
                    {
                        found = c;
                        break;
                    }
                }
                if (found == null)
                {
                    return null;
                }
                t = found;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetPositionAndRotation(Vector3 pos, Quaternion rot)
        {
            position = pos;
            rotation = rot;
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);

        /// <summary>
        /// Any value other than Space.Self, including the undeclared (Space)0 that Unity calls
        /// World, rotates about the world axes.
        /// </summary>
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self)
            {
                localRotation = localRot * q;
            }
            else
            {
                rotation = q * rotation;
            }
        }

        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);

        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);

        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self)
            {
                localRotation = localRot * Quaternion.AngleAxis(angle, axis);
            }
            else
            {
                rotation = Quaternion.AngleAxis(angle, axis) * rotation;
            }
        }

        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(dir, worldUp);
            }
        }

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);

        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

        public Vector3 InverseTransformVector(Vector3 v) => worldToLocalMatrix.MultiplyVector(v);
    }
}
