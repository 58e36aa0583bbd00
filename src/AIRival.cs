public interface AIRival {}
