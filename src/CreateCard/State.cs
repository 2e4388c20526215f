namespace CreateCard {
	public enum State {
		NotReady,
		Menu,
		TakePhoto,
		TakeVoice,
		ConfirmVoice,
		InputText,
	}

	public enum ConfirmationState {
		Hide,
		Confirmation,
	}
}
