/// <summary>
/// Sets bit n for each layer value n; for example, layers 0 and 4 give 1 | 16 = 17.
/// </summary>
public static class LayerMaskHelper {

	public static int CalcMask(params ELayerMask[] layers) {
		int mask = 0;
		for (int i = 0; i < layers.Length; i++) {
			mask = AddMask(mask, layers[i]);
		}
		return mask;
	}

	public static int AddMask(int mask, ELayerMask layer) {
		return mask | (1 << (int)layer);
	}
}
