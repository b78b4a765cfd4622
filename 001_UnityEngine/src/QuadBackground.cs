using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class QuadBackground : MonoBehaviour {
    [SerializeField]
    private Vector2 offsetDirection;
    [SerializeField]
    private Vector2 offsetSpeed;

    // ссылка на ренедрер
    private Renderer ren;

    // ссылка на материал ренедерера
    private Material mat;

    // счетчик смещения по текстуре
    private Vector2 offset;

    // метод Awake вызывается Unity Engine первым, после создания объекта
    private void Awake() {
        // получаем ссылку на рендер
        ren = GetComponent<Renderer>();
        // проверяем, что объект не равно пусто. Если равно пусто, значит метод GetComponent не удалось выполнить 
        // из-за отсутствия объекта с запрошенным компонентом
        // нам нужно выполнить следующий код только когда его модель рендерится
        if (ren != null && ren.sharedMaterial != null) {
            // сохраняем начальное смещение матирала
            offset = ren.sharedMaterial.GetTextureOffset("_MainTex");
            // создаем копию матирала, в дальнейшем будет работать только с ней
            mat = new Material(ren.sharedMaterial);
            // заменяем матирал рендерера на созданную копию
            ren.sharedMaterial = mat;
        }
    }

    // метод Update вызывается Unity Engine каждый кадр
    private void Update() {
        // если материал не пустой
        // выполняем его каждый кадр
        if (mat != null) {
            // смещаем матирал

            // нормализуем направление смещения
            var direction = offsetDirection.normalized;

            // Вычисляем смещения по каждой оси.
            var x = direction.x * offsetSpeed.x;
            var y = direction.y * offsetSpeed.y;

            // прибавляем к предудущему смещению текстуры новое
            // deltaTime - время, прошедшее с предыдущего кадра
            offset += new Vector2(x, y) * Time.deltaTime;

            // смещение обновляем в матириале
            mat.SetTextureOffset("_MainTex", offset);
        }
    }

    public void SetPosition(Vector3 position) {
        SetPosition(new Vector2(position.x, position.y));
    }

    public void SetPosition(Vector2 position) {
        SetPosition(position.x, position.y);
    }

    public void SetPosition(float x, float y) {
        var camera = FindObjectOfType<Camera>();

        var pos = transform.position;
        pos.x = x;
        pos.y = y;
        // передвигаем quad за камеру
        pos.z = camera != null ? camera.farClipPlane - 1f : 10f;

        transform.position = pos;
    }

    // метод изменения параметров widht height
    public void SetSize(float width, float height) {
        // тут получим ссылку на трансформ и сделаем под размер именно фона
        var tsfmScale = transform.localScale;
        tsfmScale.x = width;
        tsfmScale.y = height;

        // присваиваем трансформу изменения
        transform.localScale = tsfmScale;
    }

    // метод замены текстуры
    public void SetTexture(Texture2D tex) {
        if (mat != null) {
            mat.mainTexture = tex;
        }
    }
}
