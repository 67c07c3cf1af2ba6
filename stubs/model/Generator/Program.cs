// Writes the stand-in models for the maker's models, which can't be had here:
//   yolo.onnx  - YOLO-shaped, for ImageAnalyzer (the app's Assets/640m.onnx): input "images"
//                [1,3,640,640], output [1, 4 + classes, 1] with the class scores from row 4;
//   detr.onnx  - DETR-shaped, for ImageAnalyzerSiteSafe: input "pixel_values" [1,3,640,640],
//                outputs "logits" [1,1,classes] and "pred_boxes" [1,1,4].
// One class per colour channel (Labels.txt: red, green, blue). A class scores by how far its
// channel's mean stands above the weakest channel's, so a red image is flagged as "red" and a
// grey, white or black one is clear.
using Onnx;

var outputFolder = args.Length > 0 ? args[0] : "..";

// YOLO: score = mean(channel) - min(channel means), in 0..1.
var yolo = Graph("images",
    Node("ReduceMean", ["images"], "means", Ints("axes", 2, 3), Int("keepdims", 0)),
    Node("ReduceMin", ["means"], "floor", Ints("axes", 1), Int("keepdims", 1)),
    Node("Sub", ["means", "floor"], "scores"),
    Node("Concat", ["boxes", "scores"], "rows", Int("axis", 1)),
    Node("Reshape", ["rows", "output_shape"], "output0"));
yolo.Initializer.Add(Floats("boxes", [1, 4], 0, 0, 0, 0));
yolo.Initializer.Add(Longs("output_shape", 1, 7, 1));
yolo.Output.Add(Value("output0", 1, 7, 1));
Save(yolo, "yolo.onnx");

// DETR: logit = 4 * (mean(channel) - min(channel means)) - 4 on the normalized input.
var detr = Graph("pixel_values",
    Node("ReduceMean", ["pixel_values"], "means", Ints("axes", 2, 3), Int("keepdims", 0)),
    Node("ReduceMin", ["means"], "floor", Ints("axes", 1), Int("keepdims", 1)),
    Node("Sub", ["means", "floor"], "spread"),
    Node("Mul", ["spread", "gain"], "scaled"),
    Node("Sub", ["scaled", "gain"], "shifted"),
    Node("Reshape", ["shifted", "logits_shape"], "logits"),
    Node("Identity", ["boxes"], "pred_boxes"));
detr.Initializer.Add(Floats("gain", [1], 4));
detr.Initializer.Add(Floats("boxes", [1, 1, 4], 0.5f, 0.5f, 1, 1));
detr.Initializer.Add(Longs("logits_shape", 1, 1, 3));
detr.Output.Add(Value("logits", 1, 1, 3));
detr.Output.Add(Value("pred_boxes", 1, 1, 4));
Save(detr, "detr.onnx");

File.WriteAllLines(Path.Combine(outputFolder, "Labels.txt"), ["red", "green", "blue"]);

void Save(GraphProto graph, string name)
{
    var model = new ModelProto { IrVersion = 7, ProducerName = "stubs/model", Graph = graph };
    model.OpsetImport.Add(new OperatorSetIdProto { Domain = "", Version = 13 });
    model.WriteToFile(Path.Combine(outputFolder, name));
}

static GraphProto Graph(string input, params NodeProto[] nodes)
{
    var graph = new GraphProto { Name = "stand_in" };
    graph.Node.Add(nodes);
    graph.Input.Add(Value(input, 1, 3, 640, 640));
    return graph;
}

static NodeProto Node(string op, string[] inputs, string output, params AttributeProto[] attributes)
{
    var node = new NodeProto { OpType = op, Name = output };
    node.Input.Add(inputs);
    node.Output.Add(output);
    node.Attribute.Add(attributes);
    return node;
}

static AttributeProto Ints(string name, params long[] values)
{
    var attribute = new AttributeProto { Name = name, Type = AttributeProto.Types.AttributeType.Ints };
    attribute.Ints.Add(values);
    return attribute;
}

static AttributeProto Int(string name, long value) =>
    new() { Name = name, Type = AttributeProto.Types.AttributeType.Int, I = value };

static TensorProto Floats(string name, long[] dims, params float[] values)
{
    var tensor = new TensorProto { Name = name, DataType = (int)TensorProto.Types.DataType.Float };
    tensor.Dims.Add(dims);
    tensor.FloatData.Add(values);
    return tensor;
}

static TensorProto Longs(string name, params long[] values)
{
    var tensor = new TensorProto { Name = name, DataType = (int)TensorProto.Types.DataType.Int64 };
    tensor.Dims.Add(values.Length);
    tensor.Int64Data.Add(values);
    return tensor;
}

static ValueInfoProto Value(string name, params long[] dims)
{
    var shape = new TensorShapeProto();
    foreach (var dim in dims)
        shape.Dim.Add(new TensorShapeProto.Types.Dimension { DimValue = dim });

    return new ValueInfoProto
    {
        Name = name,
        Type = new TypeProto
        {
            TensorType = new TypeProto.Types.Tensor { ElemType = (int)TensorProto.Types.DataType.Float, Shape = shape }
        }
    };
}
