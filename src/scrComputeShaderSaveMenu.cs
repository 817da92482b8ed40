/*
 * Animates a list of sprites on the GPU. Start records each object's starting local position,
 * local rotation, bounds size and a random seed into an array of structs. Every Update uploads
 * that array to a compute buffer, sets the intensity, speed and time uniforms, dispatches kernel 0
 * and reads the array back. The position and rotation that the kernel writes are then applied to
 * each object's local transform.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class scrComputeShaderSaveMenu : MonoBehaviour
{
    /// <summary>
    /// Field order and types must match the struct declared in the compute shader, since the buffer
    /// is copied as raw bytes with the stride computed below.
    /// </summary>
    public struct Object
    {
        public Vector3 position;
        public Vector3 startPos;
        public Vector3 rotation;
        public Vector3 startRot;
        public Vector2 size;
        public float randomSeed;
    };

    public ComputeShader computeShader;

    [SerializeField] private List<GameObject> objectsVis;

    /// <summary>
    /// Assigned the same list as objectsVis, so both names refer to one list, and its count must
    /// stay equal to data.Length set in Start.
    /// </summary>
    private List<GameObject> objects;
    public float yIntensity;
    public float ySpeed;
    public float rotIntensity;
    public float rotSpeed;
    private Object[] data;

    private void Start()
    {
        objects = objectsVis;
        data = new Object[objectsVis.Count];
        for (var i = 0; i < objects.Count; i++)
        {
            var value = new Object();
            var size = objects[i].GetComponent<SpriteRenderer>().bounds.size;
            value.size = new Vector2(size.x, size.y);
            value.startPos = new Vector3(
                objects[i].transform.localPosition.x,
                objects[i].transform.localPosition.y,
                objects[i].transform.localPosition.z
                );
            value.startRot = objects[i].transform.localRotation.eulerAngles;
            value.randomSeed = Random.Range(0f, 10f);
            data[i] = value;
        }
    }

    private void Update()
    {
        ComputeMovingFunction();
    }

    private void ComputeMovingFunction()
    {
        var sizeofPosition = sizeof(float) * 3;
        var sizeofStartPos = sizeof(float) * 3;
        var sizeofRotation = sizeof(float) * 3;
        var sizeofStartRot = sizeof(float) * 3;
        var sizeofVector2 = sizeof(float) * 2;
        var sizeofFloat = sizeof(float) * 1;
        // 15 floats, or 60 bytes per element; this stride must change with any field added to
        // Object.
        var dataSize = sizeofStartPos + sizeofPosition + sizeofRotation + sizeofStartRot + sizeofVector2 + sizeofFloat;
        var bufferData = new ComputeBuffer(data.Length, dataSize);
        bufferData.SetData(data);

        computeShader.SetBuffer(0, "objects", bufferData);
        computeShader.SetFloat("resolution", data.Length);
        computeShader.SetFloat("yIntensity", yIntensity);
        computeShader.SetFloat("ySpeed", ySpeed);
        computeShader.SetFloat("rotIntensity", rotIntensity);
        computeShader.SetFloat("rotSpeed", rotSpeed);
        computeShader.SetFloat("time", Time.time);
        // Dispatch counts round up, so every object gets a thread, e.g. 3 objects gives 1 x 1 and
        // 20 objects gives 3 x 3.
        computeShader.Dispatch(0, (data.Length + 7) / 8, (data.Length + 7) / 8, 1);
        // GetData copies the kernel's results back into data, which the next frame uploads again.
        bufferData.GetData(data);

        for (var i = 0; i < objects.Count; i++)
        {
            //Gets the information of each game objects
            var obj = objects[i];
            var info = data[i];

            obj.transform.localPosition = info.position;
            obj.transform.localRotation = Quaternion.Euler(info.rotation);
        }

        // The buffer is created and released within each call, so nothing is held between frames.
        bufferData.Dispose();
    }
}
