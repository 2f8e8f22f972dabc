public class UIPlaceholder {}
